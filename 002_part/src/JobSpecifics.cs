/*
 * Holds one job's scene references and settings, and when enabled hands them to the
 * GameStateManager singleton so the rest of the game works against this job. OnEnable works in a
 * fixed order: it registers references, shows the loading screen, collects dynamic objects, calls
 * InitializeVariables, places the camera, configures the GUI and timer, activates the start or
 * restart state object, and last calls SetCheckPointData. Other components reach back into this
 * instance through the manager's jobSpecificData field, for example to lock the tracks or to
 * replace the reset pose before ResetExcavatorPositionRotation runs.
 */
using UnityEngine;

public class JobSpecifics:MonoBehaviour
{
    public InGameGUI gui;
    /// <summary>
    /// Copied into gui.progressBar.numberOfIncrements each time the job is enabled.
    /// </summary>
    public int numberOfIncrements;
    private GameStateManager manager;
    public Transform Excavator;
    public ExcavatorInputHandeler inputHandler;

    public Transform innerCamera;

    public GameObject startState;
    public GameObject restartState;
    public int jobId;

    public JobCompletionWindow jobCompletionWIndow;

    public SwitchCamera switchCamera;

    public OptionsWindow optionsWindow;

    public Transform DynamicObjects;

    /// <summary>
    /// Indexed by checkpoint number in OnLoadCheckPoint, so entry i belongs to checkpoint i.
    /// </summary>
    public Transform[] Collectables;

    public GameObject jobFailedObj;

    public GameObject backgroundMusic;

    public PuzzleManager puzzleManager;

    public float camResetX = 0;
    public float camResetY = 0;
    public int camResetDistance = 0;

    /// <summary>
    /// Pose applied by ResetExcavatorPositionRotation; OnCoinCollection overwrites both fields with
    /// a medallion spawn transform.
    /// </summary>
    public Vector3 ResetExcavatorPosition;
    public Quaternion ResetExcavatorRotation;

    public int maxJobTimeInMinutes;

    public Timer timer;

    /// <summary>
    /// Rewritten by every JobState that becomes active, from its JoyStickControlsLocked flag.
    /// </summary>
    public bool LockJoyStickControls;

    public Transform AlternativeObjectTransform;

    public GameStateManager.SkinInfo[] skins;

    /// <summary>
    /// Selects which camera setup OnEnable applies: the gesture camera at the follow pose, or the
    /// inner camera pose.
    /// </summary>
    public bool outerCameraActive = false;

    void OnEnable()
    {

        backgroundMusic.SetActive(true);

        //if Pit Levels enable Sandbox Terrain
        if (jobId == 13)
        {
            MonoSingleton<GameStateManager>.Instance.EnableSandBoxTerrain(true);
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.EnableSandBoxTerrain(false);
        }


        // Stored on the manager so that JobState, OnCoinCollection and PerJobAchievement can reach
        // this job through jobSpecificData.
        MonoSingleton<GameStateManager>.Instance.jobSpecificData = this;



        // Clears hold, collision-ignore and track-lock state that an earlier job or state may have
        // left set, for example through TrackLock.
        MonoSingleton<GameStateManager>.Instance.SetHoldPosition(false);
        MonoSingleton<GameStateManager>.Instance.SetIgnoreCollision(false);
        MonoSingleton<GameStateManager>.Instance.isTrackLocked = false;
        MonoSingleton<GameStateManager>.Instance.Excavator = Excavator;
        MonoSingleton<GameStateManager>.Instance.puzzleManager = puzzleManager;
        MonoSingleton<GameStateManager>.Instance.AlternativeObjectTransform = AlternativeObjectTransform;

        MonoSingleton<GameStateManager>.Instance.inputHandler = inputHandler;
        MonoSingleton<GameStateManager>.Instance.switchCamera = switchCamera;
        MonoSingleton<GameStateManager>.Instance.curJobId = jobId;

        MonoSingleton<GameStateManager>.Instance.skins = skins;
        MonoSingleton<GameStateManager>.Instance.gui = gui;

        gui.gameObject.SetActive(true);
        MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(true);
        //for tracking Job progression
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Starting Job" + GameStateManager.JobNames[jobId]);

        if (DynamicObjects)
        {
            // GetComponentsInChildren<Transform> returns the DynamicObjects root itself as well as
            // its active descendants.
            MonoSingleton<GameStateManager>.Instance.DynamicObjects = DynamicObjects.GetComponentsInChildren<Transform>();
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.DynamicObjects = null;
            Debug.LogWarning("No Checkpoint Dynamic Objects");
        }
        // Runs only after every reference above has been assigned on the manager.
        MonoSingleton<GameStateManager>.Instance.InitializeVariables();

        // Outer camera: the gesture handler on innerCamera is switched on and the camera takes the
        // follow camera's pose; otherwise the handler is off and it copies
        // switchCamera.InnerCamera's pose.
        if (outerCameraActive)
        {
            switchCamera.InnerActive = false;
            innerCamera.GetComponent<GestureBasedCameraHandler>().enabled = true;
            innerCamera.GetComponent<GestureBasedCameraHandler>().enableTracking = true;
            innerCamera.transform.position = switchCamera.FollowCamTransform.position;
            innerCamera.transform.rotation = switchCamera.FollowCamTransform.rotation;
        }
        else
        {
            switchCamera.InnerActive = true;
            innerCamera.GetComponent<GestureBasedCameraHandler>().enabled = false;
            innerCamera.GetComponent<GestureBasedCameraHandler>().enableTracking = false;
            innerCamera.transform.position = switchCamera.InnerCamera.transform.position;
            innerCamera.transform.rotation = switchCamera.InnerCamera.transform.rotation;
        }

        gui.Reset(false);
        gui.progressBar.numberOfIncrements = numberOfIncrements;

        MonoSingleton<GameStateManager>.Instance.MaxJobTimeInMinutes = maxJobTimeInMinutes;
        // A null timer leaves the manager's existing timer in place instead of clearing it.
        if (timer != null)
        {
            MonoSingleton<GameStateManager>.Instance.timer = timer;
        }

        // Without a jobFailedObj the GUI keeps the failure object it already had.
        if (jobFailedObj)
            gui.jobFailedObj = jobFailedObj;

        // The restarted flag is consumed here and reset to false, so the next enable takes the
        // startState path. On a restart with no restartState, no state object is activated.
        if (MonoSingleton<GameStateManager>.Instance.restarted)
        {
            if (restartState != null)
            {
                restartState.SetActive(true);
            }
            MonoSingleton<GameStateManager>.Instance.restarted = false;
        }
        else
        {
            startState.SetActive(true);
        }

        // Called last, after the start or restart state has been activated.
        MonoSingleton<GameStateManager>.Instance.SetCheckPointData();

    }

    /// <summary>
    /// Hides every collectable before index lastCheckPoint and shows the one at it; e.g.
    /// lastCheckPoint 2 hides Collectables[0] and [1] and activates [2]. Entries after that index
    /// are left as they are, and an empty array skips everything.
    /// </summary>
    public void OnLoadCheckPoint()
    {
        if (Collectables.Length > 0)
        {
            for (int i = 0; i < MonoSingleton<GameStateManager>.Instance.lastCheckPoint; i++)
            {
                Collectables[i].gameObject.SetActive(false);
            }

            Collectables[MonoSingleton<GameStateManager>.Instance.lastCheckPoint].gameObject.SetActive(true);
        }
    }

    public void OnJobSuccess()
    {
    }

    /// <summary>
    /// With arms false the excavator is moved and turned without calling driver.Reset. Rotation is
    /// set before position, both taken from the reset pose fields.
    /// </summary>
    public void ResetExcavatorPositionRotation(bool arms = true)
    {
        if (arms)
        {
            MonoSingleton<GameStateManager>.Instance.driver.Reset();
        }
        MonoSingleton<GameStateManager>.Instance.Excavator.rotation = ResetExcavatorRotation;
        MonoSingleton<GameStateManager>.Instance.Excavator.position = ResetExcavatorPosition;
    }

    /// <summary>
    /// Sets the track-lock flag, forces the right console button value on and turns on hold
    /// position. JobState's TrackLocked_Clickable does the last two steps but not the flag.
    /// </summary>
    public void TrackLock()
    {
        MonoSingleton<GameStateManager>.Instance.isTrackLocked = true;
        MonoSingleton<GameStateManager>.Instance.inputHandler.right.ConsoleButtons.bVal = true;
        MonoSingleton<GameStateManager>.Instance.SetHoldPosition(true);

    }

}
