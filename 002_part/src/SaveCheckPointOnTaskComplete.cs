using UnityEngine;
using System.Collections;

//this script enables the checkpoint display and destroys the game object
//called when a task is completed and success video has ended
public class SaveCheckPointOnTaskComplete : MonoBehaviour
{
    public bool updateProgress;
    public GameObject[] EnableBeforeExit;
    public GameObject[] DisableOnStart;
    public int startDealy;
    public int DestroyDelay;
    public bool showMenuBar = false;
    
    public bool isResetExcavator;
    public bool resetArms = true;//true resets arms and bucket to above chisel stub
    //false resets bucket mounted on chisel stub

    public SaveCheckPointOnTaskComplete()
    { 
    }
    void OnEnable()
    {
        foreach(GameObject g in DisableOnStart)
        {
            g.SetActive(false);
        }
        StartCoroutine("SaveCheckpointData");
    }
    IEnumerator SaveCheckpointData()
    {
        // Two end-of-frame waits let the objects hidden in OnEnable finish that frame before the
        // GUI changes.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        

        GameStateManager.Instance.gui.showMenuBar = showMenuBar;

        // The int delays are counted down as seconds. A value of 0 or less skips the wait.
        float step = startDealy;

        while (step > 0)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        if (updateProgress)
        {
            GameStateManager.Instance.updateProgressBar();
        }
        GameStateManager.Instance.gui.ShowCheckPoint();

        step = DestroyDelay;

        while (step > 0)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The next objects are enabled before this one is turned off. The coroutine keeps running
        // to the end because the stop happens inside it.
        DestroyState();
        gameObject.SetActive(false);

        GameStateManager.Instance.SetCheckPointData();
    
    }

    void DestroyState()
    {

        //incase we are in 1 to five tasks
        //reset excavator to have bucket on the ground
        if (isResetExcavator)
        {
            GameStateManager.Instance.jobSpecificData.ResetExcavatorPositionRotation(resetArms);
        }
       
        foreach (GameObject g in EnableBeforeExit)
        {
            g.SetActive(true);
        }

       

    }
}
