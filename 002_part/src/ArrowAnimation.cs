/*
 * Bobs the object along its local y axis. For one second it moves up while its speed eases from 0
 * to Speed, then for one second it moves down while its speed eases from Speed back to 0, and this
 * repeats.
 */
using UnityEngine;

public class ArrowAnimation : MonoBehaviour {

	public float Speed =0.0f;
	private float t =0.0f;
	private bool ping =false;
	private bool pong =false;

	private float v =0.0f;
	
	// Use this for initialization
	void Start () {
		ping = true;
	}
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;
		if(ping){
			v = Mathf.Lerp(0.0f, 1f, t);
			transform.Translate(0,v* Time.deltaTime *Speed,0);
		} else if(pong){
			v = Mathf.Lerp(1f, 0.0f, t);
			transform.Translate(0,-v* Time.deltaTime *Speed,0);
			
		}
		
		// t is reset to 0 rather than reduced by 1, so any overshoot past one second in the
		// switching frame is dropped.
		if(t >= 1.0f){
			if(ping){
				ping =false;
				pong =true;
				
				t=0.0f;
				v = 1.0f;
			} else if(pong){
				ping =true;
				pong =false;
				
				t=0.0f;
				v = 0.0f;
			}
		}
	}
}
