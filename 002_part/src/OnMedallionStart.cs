/*
 * Starts a medallion run when enabled. It shows the loading screen, saves and then removes the
 * tracks lock, narrows cab and boom rotation, disables the console buttons and locks the camera.
 * The Move coroutine pauses the game and timer, fades the music out, turns fog off, ignores
 * collisions and moves the excavator to ExcavatorPosition. It then attaches the medallion camera
 * and effect to the excavator, switches it to medallion driving, and swaps to the medallion camera
 * and music. OnMedallionEnd reverses these settings.
 */
using UnityEngine;
using System.Collections;

public class OnMedallionStart : MonoBehaviour 
{
	public GameObject MedallionCamera;
	public GameObject MedallionEffect;
	public AudioSource backGroundAudioSource;
	public AudioClip backgroundAudioClip;
	
	public GameObject[] EnableGameObjects;
	public GameObject[] DisableGameObjects;
	
	public Transform ExcavatorPosition;
	
	void OnEnable()
	{
		MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(true);
		// The lock is saved before RemoveTracksLock below, so OnMedallionEnd's RestoreTracksLock
		// can bring back the earlier state.
		MonoSingleton<GameStateManager>.Instance.SaveTracksLock();
		StartCoroutine("Move");
		
		// For the run, cab yaw is limited to -60..60 and the boom to -30..0.
		MonoSingleton<GameStateManager>.Instance.driver.Cab.rotateObjHost.isLimit = true;
		MonoSingleton<GameStateManager>.Instance.driver.Cab.rotateObjHost.minLimit = -60;
		MonoSingleton<GameStateManager>.Instance.driver.Cab.rotateObjHost.maxLimit = 60;
		MonoSingleton<GameStateManager>.Instance.driver.Boom.rotateObjHost.isLimit = true;
		MonoSingleton<GameStateManager>.Instance.driver.Boom.rotateObjHost.maxLimit = 0;
		MonoSingleton<GameStateManager>.Instance.driver.Boom.rotateObjHost.minLimit = -30;
		MonoSingleton<GameStateManager>.Instance.disableConsoleButtons = true;
		MonoSingleton<GameStateManager>.Instance.SetHoldPosition(false);
		MonoSingleton<GameStateManager>.Instance.isCameraLocked = true;
		MonoSingleton<GameStateManager>.Instance.RemoveTracksLock();  
	}
	
	IEnumerator Move()
	{
		MonoSingleton<GameStateManager>.Instance.SetPause(true);
		MonoSingleton<GameStateManager>.Instance.timer.PauseTimer(true);

		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		
		float start = backGroundAudioSource.volume;
        float end = 0.0f;
		float i = 0.0f;
		float step = 0.33333334f;
		
        // This is the same fade as in OnMedallionEnd: i gains a third of deltaTime per pass,
        // taking roughly three seconds until the volume reaches 0.
        while (i <= 1.0f)
        {
            i += step*Time.deltaTime;
            backGroundAudioSource.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step*Time.deltaTime);
        }

		yield return new WaitForEndOfFrame();
		
		RenderSettings.fog = false;
		MonoSingleton<GameStateManager>.Instance.SetIgnoreCollision(true);
		
		yield return new WaitForEndOfFrame();

		MonoSingleton<GameStateManager>.Instance.MoveExcavatorToTarget(ExcavatorPosition, false);
		yield return new WaitForEndOfFrame();

		while(!MonoSingleton<GameStateManager>.Instance.loadExcavator)
		{
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		
		// Parenting to the excavator makes the medallion camera and the effect follow it from here
		// on.
		MedallionCamera.transform.parent = MonoSingleton<GameStateManager>.Instance.Excavator;
		MedallionEffect.transform.parent = MonoSingleton<GameStateManager>.Instance.Excavator;
		MonoSingleton<GameStateManager>.Instance.Excavator.GetComponent<ExcavatorMovement>().MedallionDrive = true;
		MonoSingleton<GameStateManager>.Instance.Excavator.rigidbody.freezeRotation = true;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();
		
		foreach(GameObject g in EnableGameObjects)
		{
			g.SetActive(true);
		}
		foreach(GameObject g in DisableGameObjects)
		{
			g.SetActive(false);
		}
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(false);
		
		backGroundAudioSource.Stop();
		backGroundAudioSource.clip = backgroundAudioClip;
		backGroundAudioSource.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume/1000f;
		MedallionCamera.SetActive(true);
		// The medallion camera is activated and the main camera's object deactivated in the same
		// step, so the view switches within one frame.
		MonoSingleton<GameStateManager>.Instance.cameraHandler.camera.gameObject.SetActive(false);
		backGroundAudioSource.Play();
	}
}
