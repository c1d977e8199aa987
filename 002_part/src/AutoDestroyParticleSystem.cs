/*
 * Once waitingTime seconds have passed, stops every particle system on this object and its
 * children. One second later it destroys or deactivates the object if destroy or disable is set.
 */
using UnityEngine;

public class AutoDestroyParticleSystem : MonoBehaviour {
	
	public float waitingTime;
	private float t =0.0f;
	public bool destroy=false;
	public bool disable =false;
	public bool stopped = false;
	
	// Update is called once per frame
	void Update () {
		if(stopped){
			return;
		}
		t+= Time.deltaTime;
		if((t) >= (waitingTime)){
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem sys in systems){
				sys.Stop();
			}
			if(destroy || disable){
				Invoke("RemoveObject",1.0f);
			}
			// stopped stays set after firing, so the stop and removal happen once unless something
			// else clears it.
			stopped =true;
			t =0.0f;
		}
	}
	
	void RemoveObject(){
		if(destroy){
			Destroy(gameObject);
		}
		if(disable){
			gameObject.SetActive(false);
		}
	}
}
