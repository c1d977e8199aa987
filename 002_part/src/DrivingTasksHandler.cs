/*
 * Completes one driving practice step and hands off to the next. Each LateUpdate, unless paused,
 * only the first set flag counts, checked in the order forward, backward, right, left,
 * forward-right, forward-left. Movement states need the excavator moving that way for 1.5 unbroken
 * seconds, while turning states only need the x of Excavator's local rotation past 0.4 or -0.4. On
 * success DestroyState activates every EnableBeforeExit object and deactivates this one, which
 * ends the checks.
 */
using UnityEngine;


public class DrivingTasksHandler : MonoBehaviour
{

    public bool isForwardAccelState;
    public bool isBackwardAccelState;
    public bool isRightAccelState;
    public bool isLeftAccelState;
    public bool isFwdLeftAccelState;
    public bool isFwdRightAccelState;
    public GameObject[] EnableBeforeExit;

    /// <summary>
    /// Seconds of unbroken movement in the required direction. Any frame without it resets the
    /// count to 0, so moving 1.0 s, stopping one frame and moving 1.0 s again never reaches 1.5.
    /// </summary>
    float AccelTime;
    // Use this for initialization
    void Start()
    {

    }

 
    void LateUpdate()
    {

        if (GameStateManager.Instance.IsPaused()) return;


        if (isForwardAccelState)
        {

            if (GameStateManager.Instance.excavatorMovement.isMovingForward())
            AccelTime += Time.deltaTime;

            else
            AccelTime = 0;

            if (AccelTime >= 1.5f)
            {
                // Cleared before leaving because the field keeps its value while the object is
                // inactive, so a reactivated state starts counting from zero.
                AccelTime = 0;
                DestroyState();
            }
        }
        else if (isBackwardAccelState )
        {


            if (GameStateManager.Instance.excavatorMovement.isMovingBackward())
                AccelTime += Time.deltaTime;

            else
                AccelTime = 0;

            if (AccelTime >= 1.5f)
            {

                AccelTime = 0;

                DestroyState();

            }
        
        }
        else if (isRightAccelState)
        {

            // No timer here: a single frame with x above 0.4 is enough.
            if (GameStateManager.Instance.Excavator.localRotation.x > 0.4f)
            {
                DestroyState();
            }
      
            

        }
        else if (isLeftAccelState)
        {
            if (GameStateManager.Instance.Excavator.localRotation.x < -0.4f)
            {
                DestroyState();
            }
        }
        else if (isFwdRightAccelState)
        {

            if (GameStateManager.Instance.excavatorMovement.isMovingForwardRight())
                AccelTime += Time.deltaTime;

            else
                AccelTime = 0;

            if (AccelTime >= 1.5f)
            {
                AccelTime = 0;
                DestroyState();
            }
        }
        else if (isFwdLeftAccelState)
        {

            if (GameStateManager.Instance.excavatorMovement.isMovingForwardLeft())
                AccelTime += Time.deltaTime;

            else
                AccelTime = 0;

            if (AccelTime >= 1.5f)
            {
                AccelTime = 0;
                DestroyState();
            }
        
        
        }

    }

    void DestroyState()
    {
        foreach (GameObject g in EnableBeforeExit)
        {
            g.SetActive(true);
        }
        gameObject.SetActive(false);
    
    }
    
}
