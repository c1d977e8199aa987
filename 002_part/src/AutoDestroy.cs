using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float time;
	
	// Update is called once per frame
	void Update () {
		// A zero or negative time destroys the object on the first frame.
		time -= Time.deltaTime;
		if(time < 0){
			Destroy(gameObject);
		}
	}
}
