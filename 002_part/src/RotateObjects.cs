/*
 * Rotates this object about one local axis by an angle that Rotate advances and FixedUpdate
 * applies. It plays start, looping motion and stop sounds from how the movement direction changes
 * between physics steps. With a ConfigurableJoint the angle becomes its target rotation; otherwise
 * the local rotation is set directly while the rigidbody is briefly kinematic. Reset eases the
 * angle back to zero in LateUpdate over at most two seconds and then sets isReset. Without a
 * Rigidbody, FixedUpdate does nothing.
 */
using UnityEngine;

/// <summary>
/// This class is responsible to rotate the given object manually/kinematically
/// </summary>
public class RotateObjects : MonoBehaviour
{
    /// <summary>
    /// Enum to depict the axis of rotation
    /// </summary>
    public enum Axis
    {
        X,
        Y,
        Z
    }
    /// <summary>
    /// Enum to depict sound which has been played
    /// </summary>
    public enum PlaySound
    {
        None,
        Start,
        Stop,
        Movement
    }

    public float Speed;
    public bool isLimit;
    public float minLimit;
    public float maxLimit;
    public float curAngle;
    private Quaternion EulerRotation = Quaternion.identity;
    private ConfigurableJoint Cj;
    public Axis AxisOfRotation;
    /// <summary>
    /// rot marks an angle change to apply on the next FixedUpdate; reset runs the easing in
    /// LateUpdate.
    /// </summary>
    private bool rot, reset;
    private float resetTime;
    public bool isReset;
    public AudioClip startSound, inMotionSound, stopSound;

    private PlaySound lastPlayed = PlaySound.None;
    private bool isStopped;

    /// <summary>
    /// Direction at the previous and current physics step (-1, 1, or 0 for still); a change between
    /// them picks which sound starts.
    /// </summary>
    private int oldMovement, curMovement;
    void Start()
    {
        Cj = GetComponent<ConfigurableJoint>();
    }
    /// <summary>
    /// Resets the Object Rotation 
    /// </summary>
    public void Reset()
    {
        reset = true;
        isReset = false;
        resetTime = 0;
        curMovement = 0;
        oldMovement = 0;
        lastPlayed = PlaySound.None;
        isStopped = false;
    }
    /// <summary>
    /// Whether object has reached at maximum limit
    /// </summary>
    public bool ReachedAtMaxLimit()
    {
        // Exact comparison works because Rotate clamps curAngle to the limit itself.
        if (curAngle == maxLimit)
            return true;
        return false;
    }
    /// <summary>
    /// Whether object has reached at minimum limit
    /// </summary>
    public bool ReachedAtMinLimit()
    {
        if (curAngle == minLimit)
            return true;
        return false;
    }
    /// <summary>
    /// This method rotates the object in foreard or backward direction
    /// </summary>
    public void Rotate(int direction)
    {
        rot = true;
        curMovement = direction;
        // -1 raises the angle and 1 lowers it; with Speed 30 and a 0.02 s frame each call moves
        // 0.6 degrees. Any other value, such as 0, only sets curMovement, marking the object as
        // still.
        if (direction == -1)
        {
            curAngle += Time.deltaTime * Speed;
            if (isLimit)
            {
                if (curAngle >= maxLimit)
                {
                    // At the limit the step reads as a stop while motion plays, so the next
                    // FixedUpdate plays the stop sound.
                    curAngle = maxLimit;
                    oldMovement = direction;
                    curMovement = 0;
                    lastPlayed = PlaySound.Movement;
                }
            }
            else
                if (curAngle >= 360)
                {
                    // Without limits the angle wraps, staying between -360 and 360.
                    curAngle = curAngle - 360;
                }

        }


        else if (direction == 1)
        {
            curAngle -= Time.deltaTime * Speed;
            if (isLimit)
            {
                if (curAngle <= minLimit)
                {
                    curAngle = minLimit;
                    oldMovement = direction;
                    curMovement = 0;
                    lastPlayed = PlaySound.Movement;
                }
            }
            else
                if (curAngle <= -360)
                {
                    curAngle = curAngle + 360;
                }
        }
    }

    void LateUpdate()
    {
        if (reset)
        {
            // resetTime rises by half the frame time, so it reaches 1 after two seconds; the
            // growing lerp factor speeds the ease toward zero.
            resetTime += Time.deltaTime / 2;
            curAngle = Mathf.LerpAngle(curAngle, 0, resetTime);

            rot = true;
            if (resetTime >= 1 || Mathf.Approximately(curAngle, 0))
            {
                curAngle = 0;
                reset = false;
                isReset = true;
            }
        }
    }
    void FixedUpdate()
    {
        if (GetComponent<Rigidbody>() == null)
            return;
        if (rot)
        {
            // Only the chosen axis takes curAngle; the other two keep the current local Euler
            // angles.
            EulerRotation = transform.localRotation;
            switch (AxisOfRotation)
            {
                case Axis.X:
                    EulerRotation = Quaternion.Euler(curAngle, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
                    break;
                case Axis.Y:
                    EulerRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, curAngle, transform.localRotation.eulerAngles.z);
                    break;
                case Axis.Z:
                    EulerRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, curAngle);
                    break;
            }
            if (Cj == null)
            {
                GetComponent<Rigidbody>().isKinematic = true;
                transform.localRotation = EulerRotation;
                GetComponent<Rigidbody>().isKinematic = false;
            }
            else
                Cj.targetRotation = EulerRotation;
            // Cleared so the rotation is applied again only after another Rotate call or reset
            // step.
            rot = false;
        }
        audio.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.ExcavatorVolume / 1000;
        // On a change of direction, starting to move plays the start clip. Stopping plays the stop
        // clip only if the motion loop was running and no stop has played yet.
        if (oldMovement != curMovement)
        {
            if (curMovement != 0)
            {                
                audio.PlayOneShot(startSound);
                Debug.Log("Played Start Sound");
                lastPlayed = PlaySound.Start;
            }
            else
            {
                if (lastPlayed == PlaySound.Movement && isStopped==false)
                {  
                    audio.loop = false;
                    audio.Stop();
                    audio.PlayOneShot(stopSound);
                    Debug.Log("Played Stop Sound1");
                    lastPlayed = PlaySound.Stop;
                    isStopped = true;
                }
            }
        }
        else
        {
            // Steady movement starts the looping motion clip once; coming straight from the start
            // clip, the start clip is played again over the loop.
            if (curMovement != 0)
            {
                if (lastPlayed != PlaySound.Movement)
                {
                    audio.loop = true;
                    audio.clip = inMotionSound;
                    audio.Play();
                    if (lastPlayed == PlaySound.Start)
                        audio.PlayOneShot(startSound);
                    lastPlayed = PlaySound.Movement;
                    isStopped = false;
                }
            }
            else
            {
                // Staying still after motion plays the stop clip once, guarded by isStopped.
                if (lastPlayed == PlaySound.Movement && isStopped == false)
                {
                    audio.loop = false;
                    audio.Stop();
                    audio.PlayOneShot(stopSound);
                    Debug.Log("Played Stop Sound1");
                    lastPlayed = PlaySound.Stop;
                    isStopped = true;
                }
            }
            
        }
        oldMovement = curMovement;
    }
}
