/*
 * Flies the game's camera along a BezierCurve on this object. Enabling the object starts
 * InitAnimation, which waits, reparents the camera here, applies the before-lists and places it at
 * InitAnimationPosition. Update then advances t each frame, halts at any listed pauses and sets
 * the camera's pose from the curve. At max_traversal, OnExitAnimation returns the camera to its
 * old parent, applies the after-lists and deactivates this object, which runs OnDisable and moves
 * the camera to ExitAnimationPosition unless the game is quitting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraAnimation : MonoBehaviour {

    /// <summary>
    /// One scheduled stop: when the curve index under the camera equals index, movement halts for
    /// pauseTime seconds, the two lists are toggled, and Speed becomes speedForNextPosition for the
    /// rest of the flight.
    /// </summary>
    [System.Serializable]
    public class PauseInAnimation
    {
        public int index;

        public float pauseTime;

        public float speedForNextPosition;

        public GameObject[] EnableOnPause;

        public GameObject[] DisableOnPause;
    }

    public GameObject InitAnimationPosition;

    public GameObject ExitAnimationPosition;

    public GameObject[] ToActiveBeforeAnimation;

    public GameObject[] ToDeactiveBeforeAnimation;

    public GameObject[] ToActiveAfterAnimation;

    public GameObject[] ToDeativeAfterAnimation;

    Transform oldParent;

    public bool animation_started = false;
    float t = 0.0f;

    /// <summary>
    /// Upper bound of t; t is scaled by curve.Length before each curve lookup, so 1 reaches
    /// curve.Length and 0.5 half of it.
    /// </summary>
    public float max_traversal;

    BezierCurve curve;

    int curPauseIndex=0;

    [SerializeField]
    List<PauseInAnimation> pauseInAnimation=new List<PauseInAnimation>();

    public float initDelay = 0.0f;

    public float Speed = 0.3f;

    Transform AnimationCamera;


    /// <summary>
    /// Curve index at which the flight ends early; -1 turns this check off.
    /// </summary>
    public int stopAnimationIndex = -1;

	// Use this for initialization
	void OnEnable () {
        StartCoroutine("InitAnimation");
	}

    /// <summary>
    /// The initDelay loop subtracts frame time, so a delay of 1 at 50 frames per second lasts about
    /// 50 frames; two more end-of-frame waits follow before the camera is taken over.
    /// </summary>
    IEnumerator InitAnimation()
    {
        curve = gameObject.GetComponent<BezierCurve>();
        float step = initDelay;
        while(step>0f)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        AnimationCamera = GameStateManager.Instance.cameraHandler.transform;
        oldParent = AnimationCamera.parent;
        AnimationCamera.parent = transform;
        t = 0.0f;
        curPauseIndex = 0;
        if(ToActiveBeforeAnimation!=null)
        {
            foreach (GameObject g in ToActiveBeforeAnimation)
                g.SetActive(true);
        }

        if(ToDeactiveBeforeAnimation!=null)
        {
            foreach (GameObject g in ToDeactiveBeforeAnimation)
                g.SetActive(false);
        }

        
        animation_started = true;
        
        AnimationCamera.position = InitAnimationPosition.transform.position;
        AnimationCamera.localRotation = InitAnimationPosition.transform.localRotation;
    }
    bool setPause = false;
    float pauseTime;
    void OnDisable()
    {
        if (GameStateManager.Quitting)
            return;
        if (AnimationCamera != null)
        {
            AnimationCamera.gameObject.transform.position = ExitAnimationPosition.transform.position;
            AnimationCamera.gameObject.transform.rotation = ExitAnimationPosition.transform.rotation;

        }
    }
    /// <summary>
    /// Reapplies the start pose and before-lists without resetting t or curPauseIndex, so movement
    /// continues from their current values; AnimationCamera must already be set by InitAnimation.
    /// </summary>
    public void StartAnimation()
    {
        animation_started = true;
        AnimationCamera.position = InitAnimationPosition.transform.position;
        AnimationCamera.localRotation = InitAnimationPosition.transform.localRotation;

        if (ToActiveBeforeAnimation != null)
        {
            foreach (GameObject g in ToActiveBeforeAnimation)
                g.SetActive(true);
        }

        if (ToDeactiveBeforeAnimation != null)
        {
            foreach (GameObject g in ToDeactiveBeforeAnimation)
                g.SetActive(false);
        }

    }

    /// <summary>
    /// True when the floats differ by at most 0.01, so 1.005 and 1.0 match; ApproxV applies this
    /// per axis.
    /// </summary>
    bool ApproxF(float a,float b)
    {
        if (Mathf.Abs(a - b) <= 0.01)
            return true;
        return false;
    }
    
    bool ApproxV(Vector3 a,Vector3 b)
    {
        if (a == b)
            return true;

        if (ApproxF(a.x, b.x) && ApproxF(a.y, b.y) && ApproxF(a.z, b.z))
            return true;

        return false;
    }
    public void OnExitAnimation()
    {
        AnimationCamera.parent = oldParent;
        if (ToActiveAfterAnimation != null)
        {
            foreach (GameObject g in ToActiveAfterAnimation)
                g.SetActive(true);
        }

        if (ToDeativeAfterAnimation != null)
        {
            foreach (GameObject g in ToDeativeAfterAnimation)
                g.SetActive(false);
        }
        // Cleared, so a re-enable waits for InitAnimation to restart the flight.
        animation_started = false;
        gameObject.SetActive(false);

    }
	// Update is called once per frame
	void Update () {
        // During a pause the frame only counts down and returns, so the camera stays still and t
        // does not advance.
        if (setPause)
        {
            pauseTime -= Time.deltaTime;
            if (pauseTime <= 0.0f)
                setPause = false;
            return;
        }
        if (animation_started)
        {
            if (t < max_traversal)
            {

                // Progress per second is Speed/10: with Speed 0.3 and max_traversal 1 the flight
                // takes about 33 seconds at any frame rate, pauses excluded.
                t += Time.deltaTime * Speed/10f;
                
                int index = curve.GetIndex(t * curve.Length);

                // Reaching stopAnimationIndex moves t to the end; the camera is still placed at
                // that end point this frame and the exit runs next frame.
                if (index == stopAnimationIndex && stopAnimationIndex!=-1)
                {
                    t = max_traversal;
                }
                if (pauseInAnimation.Count > 0)
                {
                    if (pauseInAnimation.Count > 0)
                    {
                        // Only the entry at curPauseIndex is compared, so entries must be listed
                        // in the order the camera reaches their indices; an entry whose index is
                        // never hit holds back every later one. The return skips positioning this
                        // frame.
                        if (curPauseIndex < pauseInAnimation.Count && index == pauseInAnimation[curPauseIndex].index)
                        {
                            pauseTime = pauseInAnimation[curPauseIndex].pauseTime;
                            Speed = pauseInAnimation[curPauseIndex].speedForNextPosition;
                            setPause = true;
                            foreach (GameObject g in pauseInAnimation[curPauseIndex].EnableOnPause)
                                g.SetActive(true);
                            foreach (GameObject g in pauseInAnimation[curPauseIndex].DisableOnPause)
                                g.SetActive(false);
                            curPauseIndex++;
                            return;
                        }
                    }
                }

                Vector3 dir;
                Vector3 norm;

                curve.GetInterpolatedValues(t * curve.Length, out dir, out norm);

                AnimationCamera.position = curve.GetPoint(t * curve.Length);
                AnimationCamera.rotation=curve.GetRotation(t * curve.Length);
            }
            else
            {
                animation_started = false;
                OnExitAnimation();
            }
        }
	}
}
