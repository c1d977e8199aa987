/*
 * A state object in a job's sequence: enabling it pushes its locks, flags and object toggles into
 * the GameStateManager, and disabling it applies its exit toggles. OnEnable sets the loading
 * screen and starts ProcessState, which applies locks, enables objects, waits a frame, sets pause,
 * waits startDelay seconds, then hides loading, disables objects, can schedule its own
 * deactivation, can fade the music and swaps the background clip. It needs jobSpecificData to be
 * set already, as JobSpecifics.OnEnable does before it activates a start or restart state.
 */
using UnityEngine;
using System.Collections;

public class JobState : MonoBehaviour
{
	public GameObject[] EnableOnStart;
	public GameObject[] DisableOnStart;
	public GameObject[] EnableBeforeExit;
	public GameObject[] DisableBeforeExit;

    public bool PauseOnEnable;
    public AudioSource backGroundAudioSource;
    public AudioClip backGroundAudioClip;

    public bool selfDestroy;
    public float DestoryTime;

    public bool PauseOnDisable;

    public float startDelay;

    public bool showLoading;
    public bool stopMusicOnStart;

    public bool stopMusic;

    public bool showMenu;

    public bool JoyStickLocked;

    public bool CameraLocked;

    public bool TrackLocked_Nonclickable;
    public bool TrackLocked_Clickable;

    public bool JoyStickControlsLocked;

    void OnEnable()
	{
        if (showLoading)
        {
            MonoSingleton<GameStateManager>.Instance.gui.gameObject.SetActive(true);
            MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(true);
            
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(false);
        }

        // Unity stops coroutines when the object is deactivated, so a state disabled early skips
        // the rest of ProcessState.
        StartCoroutine("ProcessState");
	}

    IEnumerator ProcessState()
    {
        MonoSingleton<GameStateManager>.Instance.gui.showMenuBar = showMenu;
        MonoSingleton<GameStateManager>.Instance.isJoyStickLocked = JoyStickLocked;
        
        MonoSingleton<GameStateManager>.Instance.isCameraLocked = CameraLocked;
        
        // Every state overwrites these flags, so a state with them false releases locks the
        // previous state set; track locks are the exception, since they are only ever set here.
        MonoSingleton<GameStateManager>.Instance.jobSpecificData.LockJoyStickControls = JoyStickControlsLocked;

        if (TrackLocked_Nonclickable)
        {
            MonoSingleton<GameStateManager>.Instance.jobSpecificData.TrackLock();
        }

        if (TrackLocked_Clickable)
        {
            MonoSingleton<GameStateManager>.Instance.inputHandler.right.ConsoleButtons.bVal = true;
            MonoSingleton<GameStateManager>.Instance.SetHoldPosition(true);
        }

            // Objects are enabled before the frame wait and pause, while DisableOnStart objects
            // are turned off only after startDelay has passed.
            if (EnableOnStart != null)
        {   
            foreach (GameObject g in EnableOnStart)
            {
                g.SetActive(true);
            }

        }
        // Pause is applied only after one frame has finished.
        yield return new WaitForEndOfFrame();
        MonoSingleton<GameStateManager>.Instance.SetPause(PauseOnEnable);

        //to ensure fade out of loading screen on state change
        yield return new WaitForFixedUpdate();

        // Counts startDelay down by frame time; e.g. 2 seconds at 60 fps takes about 120 frames,
        // and zero or less skips the loop.
        float step = startDelay;
        while (step > 0)
        {
            step -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(false);

        foreach (GameObject g in DisableOnStart)
        {
            g.SetActive(false);
        }

        if (selfDestroy)
        {
            // DestroyState runs as its own coroutine, so the music fade below starts without
            // waiting for it.
            StartCoroutine("DestroyState");
        }

        // Fades volume from its current level to 0 at one third per second, about three seconds.
        // Lerp clamps, so the last step, where i passes 1, leaves the volume at exactly 0.
        if (stopMusic)
        {
            float start = this.backGroundAudioSource.volume;
            float end = 0;
            float i = 0.0f;
            step = 0.33333333333333333333333333333333f;
            while (i <= 1.0f)
            {
                i += step * Time.deltaTime;
                this.backGroundAudioSource.volume = Mathf.Lerp(start, end, i);
                yield return new WaitForSeconds(step * Time.deltaTime);
            }
        }

        //sync with the gui fade
        yield return new WaitForFixedUpdate();

        // Replaces the clip only when one is set, and plays it at the profile's musicVolume
        // divided by 1000, e.g. 750 gives 0.75.
        if (backGroundAudioClip)
        {
            backGroundAudioSource.Stop();
            backGroundAudioSource.clip = backGroundAudioClip;
            backGroundAudioSource.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume / 1000f;
            backGroundAudioSource.Play();
        }           
    }

    /// <summary>
    /// Same frame-time countdown as startDelay; deactivating the object then fires OnDisable and
    /// its exit toggles.
    /// </summary>
    public IEnumerator DestroyState()
    {
        float step = DestoryTime;
        while (step > 0)
        {
            step -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        this.gameObject.SetActive(false);
    }
	void OnDisable()
	{
        // Nothing on exit is applied while the GameStateManager singleton reports that it is
        // quitting, or when no instance exists.
        if (MonoSingleton<GameStateManager>.Quitting)
            return;

        if (MonoSingleton<GameStateManager>.Instance)
        {

            // Exit order is pause, then DisableBeforeExit, then EnableBeforeExit, so an object in
            // both lists ends up active. Null entries are skipped.
            MonoSingleton<GameStateManager>.Instance.SetPause(PauseOnDisable);

            foreach (GameObject g in DisableBeforeExit)
            {
                if (g)
                    g.SetActive(false);
            }

            foreach (GameObject g in EnableBeforeExit)
            {
                if (g)
                    g.SetActive(true);
            }

        }
	}

}
