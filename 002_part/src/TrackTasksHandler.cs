using UnityEngine;
//this is attached to the track lock out task
//determines if the user locked his cam and kept it
//lockedit the wheels
public class TrackTasksHandler : MonoBehaviour
{

    public bool isTrackLockState;
    public bool isTrackUnLockState;
    public GameObject[] EnableBeforeExit;

    public TrackTasksHandler()
    { 
    }
    void OnEnable()
    {

    }
    void Start()
    {

    }
    void LateUpdate()
    {

        // While paused, the camera lock is not forced either.
        if (GameStateManager.Instance.IsPaused()) return;

        if (isTrackLockState)
        {
            GameStateManager.Instance.isCameraLocked = true;
            if (GameStateManager.Instance.HoldPosition())
            {
                DestroyState();
            }
        }
        else if (isTrackUnLockState)
        {
            if (!GameStateManager.Instance.HoldPosition())
            {
                DestroyState();
            }
        
        }

    }

    /// <summary>
    /// Enables the next objects before turning itself off, like the other task handlers.
    /// </summary>
    void DestroyState()
    {
        foreach (GameObject g in EnableBeforeExit)
        {
            g.SetActive(true);
        }
        gameObject.SetActive(false);
    }
    
}
