/*
 * Repeats a reset cycle while the object is active. After 15 seconds it shows ChuksMovementMessage
 * and waits about 3 seconds. It then resets the excavator pose if resetPosition is set, moves the
 * follow camera to ConstantOuterCamTarget and switches cameras as the flags ask. After about 2
 * more seconds it shows enableMessagOnReset. OnEnable does the same reset and camera work at once,
 * and at the end of each cycle the coroutine sets checkagain so Update starts the next one.
 */
using UnityEngine;
using System.Collections;

//this script handles the moving of the excavator
//when the practice keys are left for too long it resets it
public class ResetTask : MonoBehaviour
{
    
    public GameObject ChuksMovementMessage;
    public SwitchCamera switchCamera;
    public Transform ConstantOuterCamTarget;
    public bool resetArms = true;//true resets arms and bucket to above chisel mount
    //false resets bucket mounted on chisel mount
    public bool resetPosition = true;

    public bool GotoInnerCamera;
    public bool GotoOuterCamera;
    private bool checkagain;
  
    public ChuksMessageScript enableMessagOnReset;
    

    public ResetTask()
    { 
    
    }
    /// <summary>
    /// Keeps a repeated OnEnable from starting a second cycle. OnDisable clears it and Unity stops
    /// the running coroutine when the object is disabled, so re-enabling starts one fresh cycle.
    /// </summary>
    bool checking;
    void OnEnable()
    {
        if (!checking)
        {
            checking = true;
            StartCoroutine("CheckCurrentTask");
            if (resetPosition)
            {
                GameStateManager.Instance.jobSpecificData.ResetExcavatorPositionRotation(resetArms);
            }
            // GotoInnerCamera takes precedence if both flags are set.
            if (GotoInnerCamera)
            {
                if (!switchCamera.InnerActive)
                {
                    switchCamera.ToggleCam(false);
                }

                switchCamera.FollowCamTransform.position = ConstantOuterCamTarget.position;
                switchCamera.FollowCamTransform.rotation = ConstantOuterCamTarget.rotation;
   
            }
            else if (GotoOuterCamera)
            {
                // The follow target must be placed first here, because the inner camera below
                // copies its position and rotation before ResetHandler runs.
                switchCamera.FollowCamTransform.position = ConstantOuterCamTarget.position;
                switchCamera.FollowCamTransform.rotation = ConstantOuterCamTarget.rotation;

                if (switchCamera.InnerActive)
                {
                    switchCamera.ToggleCam(false);
                }
                else
                {
                    switchCamera.InnerCamera.transform.position = switchCamera.FollowCamTransform.position;
                    switchCamera.InnerCamera.transform.rotation = switchCamera.FollowCamTransform.rotation;
                    switchCamera.ResetHandler();
                }
            }

            
        
        }

    }
    void Start()
    {

    }

    void OnDisable()
    {
        checking = false;
    }

    /// <summary>
    /// Restarts the cycle one frame after it finishes.
    /// </summary>
    void Update()
    {
        if (checkagain)
        {
            StartCoroutine("CheckCurrentTask");
            checkagain = false;
        }
    }

    IEnumerator CheckCurrentTask()
    {
       yield return new WaitForSeconds(15f);

       ChuksMovementMessage.SetActive(true);

       // Counts scaled frame time, so the 3-second wait stretches when Time.timeScale is lowered
       // and stalls at zero.
       float step = 3f;

       while (step > 0)
       {
           step -= Time.deltaTime;
           yield return new WaitForEndOfFrame();
       }

       if (resetPosition)
       {
           GameStateManager.Instance.jobSpecificData.ResetExcavatorPositionRotation(resetArms);
       }
       switchCamera.FollowCamTransform.position = ConstantOuterCamTarget.position;
       switchCamera.FollowCamTransform.rotation = ConstantOuterCamTarget.rotation;

      if (GotoInnerCamera)
       {
           if (!switchCamera.InnerActive)
           {
               switchCamera.ToggleCam(false);
           }

       }
       else if (GotoOuterCamera)
       {
           if (switchCamera.InnerActive)
           {
               switchCamera.ToggleCam(false);
           }
           else
           {
               switchCamera.InnerCamera.transform.position = switchCamera.FollowCamTransform.position;
               switchCamera.InnerCamera.transform.rotation = switchCamera.FollowCamTransform.rotation;
               switchCamera.ResetHandler();
           }
       }

 
       step = 2f;

       while (step > 0)
       {
           step -= Time.deltaTime;
           yield return new WaitForEndOfFrame();
       }

       enableMessagOnReset.gameObject.SetActive(true);

       // Update sees this on a later frame and starts the next cycle, which begins again with the
       // 15-second wait.
       checkagain = true;
    }
}
