/*
 * Treats entries by colliders on two layers as alternating enter and exit: the first entry calls
 * OnEnter, the next calls OnExiting, and so on. Both start the same named coroutine.
 */
using UnityEngine;

public class OnBoundary : MonoBehaviour 
{
	bool entered = false;
	
	Transform animationTarget;
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.layer == (int) AngryBots.Layers.cText ||
		   c.gameObject.layer ==  (int) AngryBots.Layers.cText_obj)
		{
			if(entered)
			{
				entered = false;
				OnExiting();
			}
			else
			{
				 entered = true;
				 OnEnter();
			}
		}
	}
	
	void OnExiting()
	{
		StartCoroutine("AnimateExcavator");
	}
	
	void OnEnter()
	{
		StartCoroutine("AnimateExcavator");
	}
	
	void AnimateExcavator()
	{
	}
	
}
