/*
 * Scrolls the main texture at XSpeed and YSpeed units per second.
 */
using UnityEngine;

public class CylinderAnimate : MonoBehaviour 
{
	public float XSpeed;
	public float YSpeed;

	void Update() 
	{
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(XSpeed* Time.time, YSpeed * Time.time));
	}
}
