/*
 * When enabled, shows the job-failed screen, swaps the listed objects off and on, pauses the game,
 * and deactivates itself after disableTime seconds.
 */
using UnityEngine;

public class JobFailed : MonoBehaviour 
{
    public GameObject[] DisableOnJobFailed;
    public GameObject[] EnableOnJobFailed;
    public float disableTime;
    
    void OnEnable()
    {

        GameStateManager.Instance.gui.ShowJobFailed();
        foreach (GameObject go in DisableOnJobFailed)
            go.SetActive(false);
        foreach (GameObject go in EnableOnJobFailed)
            go.SetActive(true);
        GameStateManager.Instance.SetPause(true);
        // Invoke finds DisableObject by its name string, so renaming that method breaks this call.
        Invoke("DisableObject", disableTime);
    }
    public void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
