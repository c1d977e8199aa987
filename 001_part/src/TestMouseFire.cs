/*
 * Fires a ball from the camera toward the mouse pointer with a force set by three on-screen
 * sliders, one ball at a time. A left click spawns a ball only while lastBall is null, and
 * DestroyBall destroys it after delayToDestroy seconds and clears lastBall, which allows the next
 * shot.
 */
using UnityEngine;
using System.Collections;

public class TestMouseFire : MonoBehaviour {

	public GameObject ballprefab;
	public GameObject lastBall;
	public float delayToDestroy;
	public Vector3 force;



	void OnGUI ()
	{
		// Each slider runs from 0 to 100000, so no force component can be negative.
		force.x = GUI.HorizontalSlider (new Rect (40, Screen.height - 21, Screen.width - 20, 30), force.x, 0, 100000);
		GUI.Label (new Rect (25, Screen.height - 25, 25, 25), "X");

		
		force.y = GUI.HorizontalSlider (new Rect (40, Screen.height - 51, Screen.width - 20, 30), force.y, 0, 100000);
		GUI.Label (new Rect (25, Screen.height - 55, 25, 25), "Y");
		
		force.z = GUI.HorizontalSlider (new Rect (40, Screen.height - 81, Screen.width - 20, 30), force.z, 0, 100000);
		GUI.Label (new Rect (25, Screen.height - 85, 25, 25), "Z");
	}

	void LateUpdate () {
		Ray ray = this.camera.ScreenPointToRay(Input.mousePosition);
		Debug.DrawRay (ray.origin, ray.direction * 100, Color.blue);
	}
	
	void Update () {

		if (Input.GetMouseButtonDown(0) && (lastBall == null))
		{
			Ray ray = this.camera.ScreenPointToRay(Input.mousePosition);

			lastBall = Instantiate(ballprefab, ray.origin, Quaternion.identity) as GameObject; //spawn it directly at the ray origin
			
			lastBall.rigidbody.AddForce(force);
		
			StartCoroutine("DestroyBall");
		}
	}
	
	IEnumerator DestroyBall() {
		float step = delayToDestroy;
		while (step > 0)
		{
			// Subtracts frame time, so a delay of 2 waits about 2 seconds at any frame rate; zero
			// or less skips the wait.
			step -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		
		
		Destroy (lastBall);
		lastBall = null;
	}
}
