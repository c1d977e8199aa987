/*
 * On enable, turns on its direct children one at a time, either activating each GameObject or
 * enabling each renderer. It waits for the end of the frame and a fixed-update step between
 * children, spreading the work over frames.
 */
using UnityEngine;
using System.Collections;

public class SetActiveChildren : MonoBehaviour
{
    public bool disbaledGameObject;
    
	void OnEnable()
	{
		if(disbaledGameObject)
		    StartCoroutine(EnableObjects());
		else 
			StartCoroutine(EnableRenderer());
	}
    
	
    IEnumerator EnableObjects()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
        }
    }
	
	IEnumerator EnableRenderer()
    {
        foreach (Transform t in transform)
        {
			// Children without a renderer are skipped but still wait out the pause.
			if(t.renderer)
            	t.renderer.enabled = true;
            
			yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
        }
    }
}
