/*
 * Runs the interactive custom calibration. While `normal` is set, LateUpdate moves `obj` to follow
 * the low-pass-filtered accelerometer reading. A coroutine turns the object's light green whenever
 * the dot has stayed still for about ten frames. Pressing Done stores the last reading as the
 * reference acceleration, toggles the configured object lists and sets `exiting`. The next
 * LateUpdate then activates the exit objects and deactivates this object. OnEnable resets the
 * state for each run and Initialize picks the camera clear mode for the current scene.
 */
using UnityEngine;
using System.Collections;

public class Callibrate : MonoBehaviour
{
    public Transform obj;
    /// <summary>
    /// Position given to obj, built from the filtered acceleration with x mirrored and z fixed.
    /// </summary>
    public Vector3 calibratedValue;
    /// <summary>
    /// Last filtered reading. It becomes the reference acceleration when Done is pressed.
    /// </summary>
    Vector3 Acceleration;
    /// <summary>
    /// True while calibrating. It gates both the dot tracking in LateUpdate and the GUI in OnGUI.
    /// </summary>
    public bool normal;
    public bool exiting = false;
    public GUISkin skin;
    Matrix4x4 calibrationMatrix;
    public GameObject[] enableOnCalibrateButton;
    public GameObject[] disableOnCalibrateButton;
    public GameObject[] enableOnExit;
    public GameObject[] disableOnExit;
    public GUIItemData CalibrationBackgroundData;
    public GUIItemData Done;
    /// <summary>
    /// Time scale in force before calibration. CheckForSameValue restores it after its first wait.
    /// </summary>
    float oldTimeScale;

    public void Initialize()
    {
        calibratedValue = new Vector3(0, 0, 0);
        exiting = false;
        Camera camera = GetComponentInChildren<Camera>();
        // In scene 1 the camera clears to a solid colour. In other scenes it clears depth only, so
        // the image from the cameras behind it stays visible.
        if (Application.loadedLevel == 1)
        {
            camera.clearFlags = CameraClearFlags.SolidColor;
        }
        else
        {
            camera.clearFlags = CameraClearFlags.Depth;
        }
    }


    public void OnEnable()
    {
        normal = true;
        calibratedValue = new Vector3(0, 0, 0);
        exiting = false;
        // Time is forced to normal speed while calibrating. The saved scale comes back about ten
        // frames later, in CheckForSameValue.
        oldTimeScale = Time.timeScale;
        Time.timeScale = 1;
        // A 0.05 s smoothing window is used while calibrating. OnCalibrate sets it back to 0.02 s.
        GameStateManager.Instance.LowPassKernelWidthInSeconds = 0.05f;

        // Started by name. Unity stops the coroutine when the object is deactivated, so each
        // enable starts a fresh one.
        StartCoroutine("CheckForSameValue");
    }
    public void Start()
    {
        calibratedValue = new Vector3(0, 0, 0);
        obj.light.color = Color.white;
        GameStateManager.Instance.CalibrateAccelerometer();

        // The Done button and background are set up in code here, overriding whatever the
        // inspector held for these fields.
        Done.SetSkin(skin);
        Done.RegisterOnClick(OnCalibrate);
        Done.type = GUIItemData.Type.Button;
        Done.content.text = "Done";
        Done.rect = new Rect(395, 638, 234, 93);

        CalibrationBackgroundData.rect = new Rect(0, 0, 1024, 768);
        CalibrationBackgroundData.ImageRect = new Rect(0, 0, 1024, 768);
        CalibrationBackgroundData.type = GUIItemData.Type.Image;
    }

    private void LateUpdate()
    {
        // Exit is deferred to the LateUpdate after OnCalibrate. The dot is reset to white before
        // the exit lists are applied.
        if (exiting)
        {
            obj.light.color = Color.white;
            foreach (GameObject g in enableOnExit)
            {
                g.SetActive(true);
            }

            foreach (GameObject g in disableOnExit)
            {
                g.SetActive(false);
            }

            gameObject.SetActive(false);
        }

        if (normal)
        {
            Acceleration = GameStateManager.Instance.LowPassFilterAccelerometer();
            // x is mirrored so the dot moves the same way as the tilt. z stays constant, which
            // keeps the dot at a fixed depth.
            calibratedValue.x = -Acceleration.x;
            calibratedValue.z = -0.8125265f;
            calibratedValue.y = Acceleration.y;
            obj.position = calibratedValue;
        }
    }

    IEnumerator CheckForSameValue()
    {
        while (true)
        {
            // Only x and y are compared. The Vector3 is narrowed to a Vector2, which drops z.
            Vector2 lastVal = new Vector3(calibratedValue.x, calibratedValue.y);
            float step = 0.2f;

            // Steps down by a fixed 0.02 per frame rather than by frame time, so each sample
            // window lasts about ten frames at any frame rate.
            while (step > 0)
            {
                step -= 0.02f;
                yield return new WaitForEndOfFrame();
            }
            Time.timeScale = oldTimeScale;

            Vector2 nextVal = new Vector3(calibratedValue.x, calibratedValue.y);
            // Within a 0.1 tolerance the dot counts as steady and turns green. For example, x
            // moving from 0.30 to 0.35 stays green, while a move to 0.45 turns it white.
            if (Utils.ApproximatelyVector(nextVal, lastVal,0.1f))
            {
                obj.light.color = Color.green;
            }
            else
            {
                obj.light.color = Color.white;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The Done handler. It applies the calibrate-button lists right away and leaves the exit lists
    /// to LateUpdate.
    /// </summary>
    void OnCalibrate()
    {
        obj.light.color = Color.green;
        foreach (GameObject g in enableOnCalibrateButton)
        {
            g.SetActive(true);
        }

        foreach (GameObject g in disableOnCalibrateButton)
        {
            g.SetActive(false);
        }
        GameStateManager.Instance.CalibrationFromOptionsWindow = false;
        GameStateManager.Instance.LowPassKernelWidthInSeconds = 0.02f;
        exiting = true;
        normal = false;
        // Stores the last filtered reading as the reference. Because normal is now false,
        // LateUpdate no longer overwrites it.
        GameStateManager.Instance.Acceleration = Acceleration;
        GameStateManager.Instance.CalibrateAccelerometer();
    }

    void OnGUI()
    {
        GUI.matrix = GameStateManager.Instance.TRSMatrix;
        // The background and Done button disappear as soon as Done is pressed.
        if (normal)
        {
            CalibrationBackgroundData.Show();
            Done.Show();
        }
    }
}
