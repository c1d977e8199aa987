using UnityEngine;

public class CheckTransform : MonoBehaviour {
	public Transform tr;
	
	public Vector3 position;
	public Quaternion rotation;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// tr must be assigned, or this throws every frame.
		position = tr.position;
		rotation = tr.rotation;
	}
}
