/*
 * Lets the player pick an accelerometer calibration, either from three fixed tilt presets or from
 * an interactive custom calibration. The same window serves two callers, marked by
 * GameStateManager.CalibrationFromOptionsWindow. When that flag is set, OnEnable switches to a
 * full-screen layout and makes exits go back to the options window. Otherwise it restores the job
 * layout saved at the first options opening. Every exit path runs DestroyState, which clears the
 * flag and activates the EnableOnExit objects.
 */
using UnityEngine;

public class CalibrationWindow : MonoBehaviour
{
    public GameObject CalliberateObject;
    public GameObject OptionsWindow;

    public GUIItemData CalibrationBackgroundData;
    public GUIItemData CalibrationTextData;
    public GUIItemData CalibrationCustomButton;
    public GUIItemData CalibrationCustomButtonOnJobInit;
    public GUIItemData CalibrationLaidBackButton;
    public GUIItemData CalibrationLapButton;
    public GUIItemData CalibrationNormalButton;
    public GUIItemData CalibrationBackButon;

    /// <summary>
    /// Objects activated when the window closes. Slot 0 is redirected to OptionsWindow while the
    /// window is opened from options.
    /// </summary>
    public GameObject[] EnableOnExit;

    // The layout and exit targets that a job opens the window with, kept at the first opening from
    // options and put back at the next opening from a job.
    Rect jobBackgroundImageRect, jobBackgroundRect, jobBackButtonRect;
    GameObject jobExit, jobCalibrateExit;

    void OnEnable()
    {
        // The job values are saved only once, while jobExit is still null. Saving again would
        // overwrite them with the options layout that was applied earlier.
        if (GameStateManager.Instance.CalibrationFromOptionsWindow)
        {
            if (jobExit == null)
            {
                jobBackgroundImageRect = CalibrationBackgroundData.ImageRect;
                jobBackgroundRect = CalibrationBackgroundData.rect;
                jobBackButtonRect = CalibrationBackButon.rect;
                jobExit = EnableOnExit[0];
            }
            // Full-screen 1024×768 background and a centred back button for the options version of
            // the window.
            CalibrationBackgroundData.ImageRect = new Rect(0, 0, 1024, 768);
            CalibrationBackgroundData.rect = new Rect(0, 0, 1024, 768);
            CalibrationBackButon.rect = new Rect(437, 633, 130, 105);
            EnableOnExit[0] = OptionsWindow;
        }
        else if (jobExit != null)
        {
            CalibrationBackgroundData.ImageRect = jobBackgroundImageRect;
            CalibrationBackgroundData.rect = jobBackgroundRect;
            CalibrationBackButon.rect = jobBackButtonRect;
            EnableOnExit[0] = jobExit;
        }
    }
    /// <summary>
    /// Hands control to the interactive Callibrate object and hides this window. Its exit target is
    /// redirected in the same way as this window's own.
    /// </summary>
    void OnCustomCalibration()
    {
        if (GameStateManager.Instance.CalibrationFromOptionsWindow)
        {
            // The object is activated first, so its OnEnable reset runs before Initialize chooses
            // the camera clear mode.
            CalliberateObject.SetActive(true);
            Callibrate callibrate = CalliberateObject.GetComponent<Callibrate>();
            // The job exit target of Callibrate is saved only on the first options use, for the
            // same reason as jobExit above.
            if (jobCalibrateExit == null)
                jobCalibrateExit = callibrate.enableOnExit[0];
            callibrate.enableOnExit[0] = OptionsWindow;
            callibrate.Initialize();
            gameObject.SetActive(false);
        }
        else
        {
            CalliberateObject.SetActive(true);
            // When opened from a job, the saved target is put back only if an options opening
            // replaced it earlier.
            if (jobCalibrateExit != null)
                CalliberateObject.GetComponent<Callibrate>().enableOnExit[0] = jobCalibrateExit;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each preset stores a fixed reference acceleration in GameStateManager and then asks it to
    /// calibrate against that value. The three presets differ only in their y and z tilt.
    /// </summary>
    void OnLaidBackCalibration()
    {
        GameStateManager.Instance.Acceleration = new Vector3(0, -0.9f, 0.4f);
        GameStateManager.Instance.CalibrateAccelerometer();
        DestroyState();
    }

    void OnLapRestCalibration()
    {
        GameStateManager.Instance.Acceleration = new Vector3(0, -0.3f, -0.9f);
        GameStateManager.Instance.CalibrateAccelerometer();
        DestroyState();
    }

    void OnNormalCalibration()
    {
        GameStateManager.Instance.Acceleration = new Vector3(0, -0.9f, -0.5f);
        GameStateManager.Instance.CalibrateAccelerometer();
        DestroyState();
    }

    void OnBackButton()
    {
        DestroyState();
    }

    void Start()
    {
        // Handlers are registered once in Start. The same GUIItemData objects are reused each time
        // the window is re-enabled.
        CalibrationCustomButton.RegisterOnClick(OnCustomCalibration);
        CalibrationNormalButton.RegisterOnClick(OnNormalCalibration);
        CalibrationLaidBackButton.RegisterOnClick(OnLaidBackCalibration);
        CalibrationLapButton.RegisterOnClick(OnLapRestCalibration);
        CalibrationBackButon.RegisterOnClick(OnBackButton);
    }

    public void OnGUI()
    {
        GUI.matrix = GameStateManager.Instance.TRSMatrix;
        // Items are drawn in this order every frame, so the background goes first and the buttons
        // are drawn over it.
        CalibrationBackgroundData.Show();
        CalibrationTextData.Show();
        CalibrationCustomButton.Show();
        CalibrationLaidBackButton.Show();
        CalibrationLapButton.Show();
        CalibrationNormalButton.Show();
        CalibrationBackButon.Show();
    }

    /// <summary>
    /// Clearing the flag makes the next opening count as a job opening unless the caller sets the
    /// flag again. Every object in EnableOnExit is activated, including the redirected slot 0, and
    /// this window is then hidden.
    /// </summary>
    void DestroyState()
    {
        GameStateManager.Instance.CalibrationFromOptionsWindow = false;
        foreach (GameObject g in EnableOnExit)
        {
            g.SetActive(true);
        }
        gameObject.SetActive(false);
    }
}
