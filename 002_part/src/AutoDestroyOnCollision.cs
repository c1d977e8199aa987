/*
 * Destroys the object once time seconds have passed after its first collision with an object on
 * any listed layer.
 */
using UnityEngine;

public class AutoDestroyOnCollision : MonoBehaviour {
	
	public int[] CollisionDestructionLayers;
	private bool StartDestructionTimer =false;
	public float time;

	private void OnCollisionEnter(Collision col){
		foreach(int i in CollisionDestructionLayers) {
			// Later hits do not reset time, because the flag only ever turns on.
			if(col.gameObject.layer == i){
				StartDestructionTimer =true;
				return;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if(StartDestructionTimer){
			time -= Time.deltaTime;
			if(time < 0){
				Destroy(gameObject);
			}
		}
		
	}
}
