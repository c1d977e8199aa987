using UnityEngine;

/// <summary>
/// Keeps the camera aimed at target after other scripts have moved things this frame.
/// </summary>
public class InsideCameraView : MonoBehaviour {

    public Transform target;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void LateUpdate () {
        camera.transform.LookAt(target);
    }
}
