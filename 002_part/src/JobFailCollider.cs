/*
 * Shows the job-failed menu when a body on layer 13 collides with this object.
 */
using UnityEngine;

public class JobFailCollider : MonoBehaviour {
	void OnCollisionEnter (Collision c){
		if(c.gameObject.layer == 13) {
			MonoSingleton<GameStateManager>.Instance.gui.ShowJobFailed();
		}
	}
}
