/*
 * Ends a medallion run when enabled. It marks the current medallion completed, adds its scoop
 * credits to the profile total, and undoes the limits that OnMedallionStart set. The Move
 * coroutine then fades the music out, returns the excavator to the job's reset pose and waits for
 * it to load. Finally it reparents the medallion camera and effect, applies the object toggles and
 * switches to the normal music clip.
 */
using UnityEngine;
using System.Collections;

public class OnMedallionEnd : MonoBehaviour 
{
	public GameObject MedallionCamera;
	public GameObject MedallionEffect;
	public Transform MedallionCameraEffectParent;
	public AudioSource backGroundAudioSource;
	public AudioClip backgroundAudioClip;
	
	public GameObject[] EnableGameObjects;
	public GameObject[] DisableGameObjects;
	
	void OnEnable()
	{
		// curMedallionId selects the medallionData entry. The completion flag and the credit total
		// are each saved right after they change.
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile()
			.medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].MedallionCompleted = 1;
		
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile()
			.medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].Save();
		
		
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().totalScoopCredits+=
			MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile()
			.medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].MedallionSC;
		
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveTotalSC();
		
		MonoSingleton<GameStateManager>.Instance.gui.AddScoopCredits();
		
		MedallionCamera.SetActive(false);
		// Move runs synchronously up to its first yield, so the pause, the reset pose and the
		// first volume step happen before the limits below are set.
		StartCoroutine("Move");

		// Cab rotation becomes unlimited again and the boom range widens to -30..63. These replace
		// the -60..60 cab limit and -30..0 boom limit that OnMedallionStart applied.
		MonoSingleton<GameStateManager>.Instance.driver.Cab.rotateObjHost.isLimit = false;
		MonoSingleton<GameStateManager>.Instance.driver.Cab.rotateObjHost.minLimit = -360;
		MonoSingleton<GameStateManager>.Instance.driver.Cab.rotateObjHost.maxLimit = 360;
		MonoSingleton<GameStateManager>.Instance.driver.Boom.rotateObjHost.isLimit = true;
		MonoSingleton<GameStateManager>.Instance.driver.Boom.rotateObjHost.maxLimit = 63;
		MonoSingleton<GameStateManager>.Instance.driver.Boom.rotateObjHost.minLimit = -30;
		
		MonoSingleton<GameStateManager>.Instance.disableConsoleButtons = false; 
		MonoSingleton<GameStateManager>.Instance.isCameraLocked = false;
		// Restores the tracks lock that OnMedallionStart saved before it removed the lock.
		MonoSingleton<GameStateManager>.Instance.RestoreTracksLock();  
	}
	
	IEnumerator Move()
	{
		MonoSingleton<GameStateManager>.Instance.SetPause(true);

		transform.position = MonoSingleton<GameStateManager>.Instance.jobSpecificData.ResetExcavatorPosition;
		transform.rotation = MonoSingleton<GameStateManager>.Instance.jobSpecificData.ResetExcavatorRotation;
		MonoSingleton<GameStateManager>.Instance.Excavator.GetComponent<ExcavatorMovement>().MedallionDrive = false;
		MonoSingleton<GameStateManager>.Instance.Excavator.rigidbody.freezeRotation = false;
		MonoSingleton<GameStateManager>.Instance.timer.PauseTimer(false);
		MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(true);
		
		float start = backGroundAudioSource.volume;
        float end = 0.0f;
		float i = 0.0f;
		float step = 0.33333334f;
		
        // On each pass i rises by a third of deltaTime, and each pass waits at least a frame. At
        // 60 fps i gains about 0.0056 per pass and passes 1 after roughly three seconds. Lerp
        // clamps, so the last pass sets the volume to 0.
        while (i <= 1.0f)
        {
            i += step * Time.deltaTime;
            backGroundAudioSource.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step * Time.deltaTime);
        }

		yield return new WaitForEndOfFrame();
		
		RenderSettings.fog = true;
		yield return new WaitForEndOfFrame();

		
		// The excavator goes to this object's transform, which Move set to the reset pose above.
		MonoSingleton<GameStateManager>.Instance.MoveExcavatorToTarget(transform, false);
		yield return new WaitForEndOfFrame();

		while(!MonoSingleton<GameStateManager>.Instance.loadExcavator)
		{
			yield return new WaitForEndOfFrame();
		}

		MedallionCamera.transform.parent = MedallionCameraEffectParent;
		MedallionEffect.transform.parent = MedallionCameraEffectParent;
		
		yield return new WaitForEndOfFrame();
		
		foreach(GameObject g in EnableGameObjects)
		{
			g.SetActive(true);
		}
		foreach(GameObject g in DisableGameObjects)
		{
			g.SetActive(false);
		}
		
		MonoSingleton<GameStateManager>.Instance.SetIgnoreCollision(false);
		MonoSingleton<GameStateManager>.Instance.gui.ShowLoading(false);
		MonoSingleton<GameStateManager>.Instance.gui.showMenuBar = true;    

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		backGroundAudioSource.Stop();
		backGroundAudioSource.clip = backgroundAudioClip;
		// The stored music volume is divided by 1000, so a stored 500 plays at 0.5.
		backGroundAudioSource.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume/1000f;
		backGroundAudioSource.Play();
	}
}
