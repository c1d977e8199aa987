/*
 * Moves one camera between a fixed inside pose and an orbit around the gesture handler's target,
 * each with its own field of view. ToggleCam records the starting local pose and field of view,
 * picks the destination mode and sets switching. LateUpdate recomputes the destination every
 * frame, blends toward it, and on finishing snaps to it and enables or disables the handler. Init
 * fetches that handler from InnerCamera; ToggleCam and LateUpdate do nothing while the game is
 * paused unless the handler is animating.
 */
using UnityEngine;

public class SwitchCamera : MonoBehaviour {


    /// <summary>
    /// Field-of-view values blended to on reaching the inside or the follow mode.
    /// </summary>
    float InnerCameraFOV = 76f;

    float FollowCameraFOV = 55f;

    public Transform ResetFollowCam;


    public Transform ConstantInnerCamTransform;

    public Transform FollowCamTransform;

    public Camera InnerCamera;

    public bool switching=false;

    /// <summary>
    /// True for the fixed inside mode, false for the orbiting follow mode; ToggleCam flips it when
    /// a switch starts, not when it ends.
    /// </summary>
    public bool InnerActive=true;

    Vector3 FromPos;
    Quaternion FromRot;

    float ToFOV;
    float FromFOV;

    Vector3 ToPos;
    Quaternion ToRot;
    float t;

    public float SwitchSpeed;

    public GestureBasedCameraHandler cameraHandler;

    bool moveToConst = false;

	// Use this for initialization
	public void Init () {
        cameraHandler = InnerCamera.gameObject.GetComponent<GestureBasedCameraHandler>();
        if (InnerActive)
            cameraHandler.enabled = false;
        else cameraHandler.enabled = true;
    }
    /// <summary>
    /// Always moves FollowCamTransform to ResetFollowCam's pose, and when in follow mode snaps
    /// straight back to the inside mode with no blend.
    /// </summary>
    public void Reset()
    {
        FollowCamTransform.position = ResetFollowCam.position;
        FollowCamTransform.rotation = ResetFollowCam.rotation;
        if (!InnerActive)
        {
            cameraHandler.enableTracking = false;
            InnerCamera.fieldOfView = InnerCameraFOV;
        
            cameraHandler.enabled = false;
            InnerActive = true;
            InnerCamera.transform.localPosition = ConstantInnerCamTransform.localPosition;
            InnerCamera.transform.localRotation = ConstantInnerCamTransform.localRotation;

            cameraHandler.Init();
            cameraHandler.distance = Vector3.Distance(cameraHandler.target.position, InnerCamera.transform.position);
        }
    }

    public void ResetHandler()
    {
        cameraHandler.Init();
        cameraHandler.distance = Vector3.Distance(cameraHandler.target.position, InnerCamera.transform.position);
    }
    public void ToggleCam(bool moveToConstPosition = false)
    {
        moveToConst = moveToConstPosition;


        
        if (GameStateManager.Instance.IsPaused() && !cameraHandler.animating)
            return;
        cameraHandler.enabled = false;

        
        FromPos = cameraHandler.transform.localPosition;
        FromRot = cameraHandler.transform.localRotation;
        FromFOV = InnerCamera.fieldOfView;

        if (moveToConst)
        {
                // A fixed local pose for ResetFollowCam, which LateUpdate turns into an orbit
                // position around the target at the distance it lies from it.
                ResetFollowCam.localPosition = new Vector3(11.65914f, -0.0780393f, 6.968564f);
                ResetFollowCam.localRotation = Quaternion.Euler(359.5445f, 249.3049f, 271.1645f);
            ToFOV = FollowCameraFOV;
            cameraHandler.enabled = true;
            if (InnerActive)
                InnerActive = false;
            
        }
        else if (InnerActive)
        {
            ToFOV = FollowCameraFOV;
            cameraHandler.enabled = true;
            InnerActive = false;

        }
        else
        {
            ToFOV = InnerCameraFOV;
            // The follow pose being left is stored in FollowCamTransform, so the next switch to
            // follow mode, which orbits from it, starts where this one ended.
            FollowCamTransform.localPosition = FromPos;
            FollowCamTransform.localRotation = FromRot;
            ToPos = ConstantInnerCamTransform.localPosition;
            ToRot= ConstantInnerCamTransform.localRotation;
            InnerActive = true;

        }




        t = 0.0f;
        switching = true;
    }
	
	// Update is called once per frame


    void LateUpdate()
    {
        if (GameStateManager.Instance.IsPaused() && !cameraHandler.animating)
            return;
        if (!switching)
            return;
        
        if (moveToConst)
        {
            float dist = Vector3.Distance(ResetFollowCam.position, cameraHandler.target.position);


            Vector3 angles = ResetFollowCam.eulerAngles;
            float yAngle = angles.y;
            float xAngle = angles.x;



            Quaternion rotation = Quaternion.Euler(xAngle, yAngle, 0);

            // Places the camera dist units behind the target along its view direction, with roll
            // dropped: with zero angles, dist 5 and the target at the origin it lands at (0, 0,
            // -5) facing the target.
            ResetFollowCam.position = rotation * new Vector3(0.0f, 0.0f, -dist) + cameraHandler.target.position;
            ResetFollowCam.rotation = rotation;
            ToPos = ResetFollowCam.localPosition;
            ToRot = ResetFollowCam.localRotation;
            
        }
        else if (!InnerActive)
        {

            float dist = Vector3.Distance(FollowCamTransform.position, cameraHandler.target.position);


            Vector3 angles = FollowCamTransform.eulerAngles;
            float yAngle = angles.y;
            float xAngle = angles.x;


            // Pitch is clamped to the handler's vertical limits before the orbit pose is rebuilt.
            xAngle = cameraHandler.ClampAngle(xAngle, cameraHandler.yMinLimit, cameraHandler.yMaxLimit);


            Quaternion rotation = Quaternion.Euler(xAngle, yAngle, 0);
            
            FollowCamTransform.position = rotation * new Vector3(0.0f, 0.0f, -dist) + cameraHandler.target.position;
            FollowCamTransform.rotation = rotation;
            ToPos = FollowCamTransform.localPosition;
            ToRot = FollowCamTransform.localRotation;
        }
        else{
            ToPos = ConstantInnerCamTransform.localPosition;
            ToRot = ConstantInnerCamTransform.localRotation;
        }


        // Unity's Lerp and Slerp clamp t to 0..1, so overshoot does not matter; with SwitchSpeed 2
        // the blend takes about half a second. The From values stay fixed while the To values are
        // recomputed above, so a moving target is followed.
        t +=  Time.deltaTime*SwitchSpeed;

        cameraHandler.enableTracking = false;

        InnerCamera.transform.localPosition = Vector3.Lerp(FromPos, ToPos, t);
        InnerCamera.transform.localRotation = Quaternion.Slerp(FromRot, ToRot, t);
        InnerCamera.fieldOfView = Mathf.Lerp(FromFOV, ToFOV, t);

        // On finishing into follow mode the handler is reinitialised and given the distance just
        // reached, so its orbit continues from the blended pose.
        if (t > 1)
        {
            if (InnerActive)
                cameraHandler.enabled = false;
            else {
                cameraHandler.enabled = true;
                cameraHandler.Init();
                cameraHandler.enableTracking = true;
                cameraHandler.distance = Vector3.Distance(cameraHandler.target.position, InnerCamera.transform.position);
            }

            InnerCamera.transform.localPosition = ToPos;
            InnerCamera.transform.localRotation = ToRot;
            InnerCamera.fieldOfView = ToFOV;
            switching = false;
        }
    }
}
