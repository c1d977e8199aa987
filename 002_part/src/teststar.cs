using UnityEngine;

/// <summary>
/// Scrolls the main texture at OffsetX and OffsetY units per second.
/// </summary>
public class teststar : MonoBehaviour {

	// Use this for initialization
    public float OffsetX;
    public float OffsetY;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Uses total time, so the offset keeps growing and depends on when play started, not when
        // the object was enabled.
        renderer.material.mainTextureOffset = new Vector2(OffsetX*Time.time, OffsetY*Time.time);
	}
}
