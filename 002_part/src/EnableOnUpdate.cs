using UnityEngine;
using System.Collections;

/// <summary>
/// Simple class that will enable the objects indicated in the array after some updates.  This class is useful to be 
/// set on gameobjects that should be enabled and update once on their own before all other objects are active (awards)
/// , so that they will play their animation regardless.
/// </summary>
public class EnableOnUpdate : MonoBehaviour
{
    /// <summary>
    /// objects to be enabled
    /// </summary>
	public GameObject[] gameobjects;

	private void Start ()
	{
        //invoke coroutine used to delay process
		StartCoroutine("EnableObjects");
	}
	
    //wait for updates in order to enable the objects
	private IEnumerator EnableObjects ()
	{
		// Two end-of-frame waits let this object update alone before the others wake; it then
		// deactivates itself.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        foreach (GameObject go in gameobjects)
        {
            go.SetActive(true);
        }
		gameObject.SetActive(false);
	}
}
