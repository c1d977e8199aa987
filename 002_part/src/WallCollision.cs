/*
 * Spawns the particle prefab at the first contact point on each new collision, and during lasting
 * contact at most once per checkTime seconds, measured from the last spawn.
 */
using UnityEngine;

public class WallCollision : MonoBehaviour 
{
	public GameObject collisionParticleSystemPrefab;
	
	float time = 0;
	public float checkTime = 1;
	bool already = false;
	
	void OnCollisionEnter(Collision c)
	{
		Instantiate(collisionParticleSystemPrefab, c.contacts[0].point, transform.rotation);
	}
	
	void OnCollisionStay(Collision c)
	{
		
		if(already)
			return;
		else
			already = true;
		
		if(Time.time - time > checkTime)
		{
			time = Time.time;
			
			Instantiate(collisionParticleSystemPrefab, c.contacts[0].point, transform.rotation);
		}
		
		already = false;
	}
}
