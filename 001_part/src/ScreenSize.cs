using UnityEngine;

public class ScreenSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Logs the current size each frame, e.g. "1280,720".
		print (Screen.width+","+Screen.height);
	}
}
