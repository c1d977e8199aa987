/*
 * Makes a trigger pickup that reacts when an object with the configured tag enters it: it plays a
 * sound, enables the listed objects, can record a checkpoint, and then hides itself in one of
 * three ways. With animateCollected, it moves along its local Z axis and spins for timeForMovingUp
 * seconds, then spawns CollectionParticles and destroys them TimetoDestroyParticleSystem seconds
 * later. With animateTexture, a texture slides left across the screen through OnGUI, and with
 * neither option it deactivates at once. Update drives these phases frame by frame, and they share
 * the timer t. OnEnable restores the flags cached in Awake so the pickup can be collected again.
 */
using UnityEngine;

public class CollectableObject : MonoBehaviour 
{
    public bool rotating;
    public float rotationSpeed = 1f;
    public enum Axis { X, Y, Z }
    public Axis rotationAxis;
	public string CollidingObjectTag;
    public string Name;
    public int id;
    public bool animateCollected;
    private bool startAnimateCollection;
    public Axis collectionRotationAxis;
    public float moveUpSpeed = 1f;
    public float collectionRotationSpeed = 1f;
    public float timeForMovingUp = 0.5f;
    /// <summary>
    /// Shared timer: it first counts the move-up phase, then is reset and reused to time the
    /// particle lifetime.
    /// </summary>
    float t;
    bool moveUp;
    public bool animateTexture;
    private bool startAnimtingTexture;
    public Rect rcTexture;
    public Texture texture;
    public float TextureSpeed = 1f;
    public Transform CollectionParticles;
    Transform instance;
    bool destroyTime;
    public float TimetoDestroyParticleSystem = 1f;
    public AudioClip CollectionAudio;
    public GameObject[] OnCollectionEnableObject;
    MeshRenderer meshRenderer;

    public bool setCheckpoint;
    /// <summary>
    /// Inspector values of animateCollected and rotating, captured once in Awake because collection
    /// clears both fields.
    /// </summary>
    bool animateCollectedSet, rotatingSet;
    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        animateCollectedSet = animateCollected;
        rotatingSet = rotating;
    }
    void OnEnable()
    {
        // Restore visibility, collider, animation flags and timers so a pickup hidden by an
        // earlier collection can be collected again when re-enabled.
        if(meshRenderer)
            meshRenderer.enabled = true;
       
        collider.enabled = true;
        animateCollected = animateCollectedSet;
        rotating = rotatingSet;
        t = 0;
        moveUp = true;
        if (texture)
        {
            // Places the texture just off the right screen edge, vertically centred; for example,
            // a 1080-high screen and a 200-high texture give y = 440.
            rcTexture.width = texture.width;
            rcTexture.height = texture.height;
            rcTexture.x = Screen.width;
            rcTexture.y = (Screen.height - texture.height) / 2f;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (startAnimtingTexture)
        {
            rcTexture.x -= Time.deltaTime * TextureSpeed;
            // Stops once the texture's x is more than two widths left of the screen edge; for a
            // 64-wide texture that is x < -128.
            if (rcTexture.x < -texture.width - texture.width)
            {
                startAnimtingTexture = false;
                gameObject.SetActive(false);
            }
        }
        if (destroyTime)
        {
            t += Time.deltaTime;
            if (t >= TimetoDestroyParticleSystem)
            {
                destroyTime = false;
                Destroy(instance.gameObject);
                // While the texture is still sliding, only the mesh and collider are hidden, so
                // Update and OnGUI keep running until the texture has left the screen.
                if (!animateTexture)
                    gameObject.SetActive(false);
                else
                {
                    if (meshRenderer)
                        meshRenderer.enabled = false;
                    collider.enabled = false;
                }
            }
        }
        
        if (startAnimateCollection)
        {
            if (moveUp)
            {
                if (t < timeForMovingUp)
                {
                    t += Time.deltaTime;
                    transform.Translate(0, 0, Time.deltaTime * moveUpSpeed);
                }
                else
                {
                    // Flipping moveUp here delays the particle spawn until the next frame.
                    moveUp = false;
                }
            }
            else
            {
                // Spawns the particles, hides the pickup and hands t to the destroy timer; the
                // object stays active until that timer runs out.
                animateCollected = false;
                startAnimateCollection = false;
                
                instance = (Transform) Instantiate(CollectionParticles, transform.position, transform.rotation);
                
                if (meshRenderer)
                    meshRenderer.enabled = false;
                collider.enabled = false;
                destroyTime = true;
                rotating = false;
                t = 0;
            }
            // The spin runs on every frame of the collection animation, including the frame that
            // ends it.
            switch (collectionRotationAxis)
            {
                case Axis.X: transform.Rotate(Time.deltaTime * collectionRotationSpeed, 0, 0);
                    break;
                case Axis.Y: transform.Rotate(0, Time.deltaTime * collectionRotationSpeed, 0);
                    break;
                case Axis.Z: transform.Rotate(0, 0, Time.deltaTime * collectionRotationSpeed);
                    break;
            }
        }

        if (rotating)
        {
            switch (rotationAxis)
            {
                case Axis.X: transform.Rotate(Time.deltaTime * rotationSpeed, 0, 0); break;
                case Axis.Y: transform.Rotate(0, Time.deltaTime * rotationSpeed, 0); break;
                case Axis.Z: transform.Rotate(0, 0, Time.deltaTime * rotationSpeed); break;
            }
        }
	}
    void OnGUI()
    {
        if (startAnimtingTexture)
            GUI.DrawTexture(rcTexture, texture);
    }
    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.tag == CollidingObjectTag)
        {
            if (animateCollected)
                startAnimateCollection = true;
            if (animateTexture)
            {
                startAnimtingTexture = true;
                if (meshRenderer)
                    meshRenderer.enabled = false;
                collider.enabled = false;
            }
            else if (!animateCollected)
                gameObject.SetActive(false);

            t = 0;
            moveUp = true;
            GameStateManager.Instance.PlaySound(CollectionAudio);
            foreach (GameObject go in OnCollectionEnableObject)
                go.SetActive(true);
            if (setCheckpoint)
            {
                GameStateManager.Instance.gui.ShowCheckPoint();
                GameStateManager.Instance.updateProgressBar();
                GameStateManager.Instance.SetCheckPointData();
            }
        }
    }
}
