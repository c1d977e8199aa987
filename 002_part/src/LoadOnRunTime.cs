/*
 * Each time the object is enabled, a coroutine instantiates the prefab at every Resources path in
 * order, waiting two frame ends after each one, and then activates diggingMngr. Once done is set,
 * Update deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class LoadOnRunTime : MonoBehaviour {
  public string[] path;
  public DiggingManager diggingMngr;
  private bool done = false;

   void OnEnable()
   {
      StartCoroutine("LoadObjects");

   }

   void Update()
   {
      if(done)
      {
            this.gameObject.SetActive(false);
      }
   }
   IEnumerator LoadObjects()
    {
        done = false;
        yield return new WaitForEndOfFrame();
        foreach (string s in path)
        {
            GameObject.Instantiate(Resources.Load(s, typeof(GameObject)));
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
        diggingMngr.gameObject.SetActive(true);
        done = true;
    }
}
