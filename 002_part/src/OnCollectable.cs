/*
 * Runs a collectable pickup. A collider on either of two layers plays the pickup sound once, and
 * while that collider stays inside, a coroutine pauses the game, activates the excavator teleport
 * (MoveToExcavator), moves the excavator to target_MoveToPosition and records meteor pickups in
 * the profile. LateUpdate then waits for the teleport object to deactivate itself, unpauses the
 * game, restores the menu bar and deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class OnCollectable : MonoBehaviour {

   
	public Color CylinderColorOnTrigger;
	public Texture CylinderTextureOnTrigger;	
	public AudioClip soundOnTrigger;
	public GameObject AllMeteorCollectedState;
	
	public bool meteor = false;
	public bool flag = false;
	public int puzzleId;

	bool alreadyhit = false;
	bool startTimer;
	float timer;
	
	public Transform target_MoveToPosition;
	
	public MoveToExcavator excavatorAnimation;
	
	public GameObject Cylinder;
	
	bool animation_started = false;
	
	bool startChecking = false;
	
	void Start()
	{
	}
	
	void OnTriggerEnter( Collider other )
    {
		if (other.gameObject.layer == (int) AngryBots.Layers.cText|| other.gameObject.layer == (int) AngryBots.Layers.cText_obj)
		{
			if( !alreadyhit )
			{
				
				if(soundOnTrigger != null)
				{
					MonoSingleton<GameStateManager>.Instance.PlaySound(soundOnTrigger);
				}
				
				// alreadyhit limits the sound to one play per pickup and gates OnTriggerStay.
				// StartAnimation clears it.
				alreadyhit = true;	
			}
		}
	}
	
	void OnTriggerExit( Collider other )
    {
		// Any collider leaving re-arms the stay check, whatever its layer.
		animation_started = false;
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == (int) AngryBots.Layers.cText|| other.gameObject.layer == (int) AngryBots.Layers.cText_obj)
		{
			if(alreadyhit && !animation_started)
			{
				StartCoroutine("StartAnimation");
				animation_started = true;
			}
		}
	}
	
	IEnumerator StartAnimation()
	{
		MonoSingleton<GameStateManager>.Instance.SetHoldPosition(true);
		
		MonoSingleton<GameStateManager>.Instance.gui.showMenuBar = false;
		
		MonoSingleton<GameStateManager>.Instance.SetPause(true);

        yield return new WaitForEndOfFrame();

        Cylinder.renderer.material.SetTexture("_MainTex", CylinderTextureOnTrigger);
		yield return new WaitForEndOfFrame();

		// This is cleared so OnTriggerStay cannot start the sequence again, even after an exit
		// resets animation_started.
		alreadyhit = false;
		
		Cylinder.collider.isTrigger = false;
		
		excavatorAnimation.gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();

	   startChecking = true;
       MonoSingleton<GameStateManager>.Instance.switchCamera.ToggleCam(true);
	   
	   
	   MonoSingleton<GameStateManager>.Instance.MoveExcavatorToTarget(target_MoveToPosition,true);
		
		// Waits for the camera switch to finish, then until loadExcavator is set, before the
		// teleport animation starts.
		while(MonoSingleton<GameStateManager>.Instance.switchCamera.switching)
		{
			 yield return new WaitForEndOfFrame();
		}
		
		while(!MonoSingleton<GameStateManager>.Instance.loadExcavator)
		{
			yield return new WaitForEndOfFrame();
		}
		
        StartCoroutine("CheckHitObject");
		
	  excavatorAnimation.StartAnimation();
	}
	
	IEnumerator CheckHitObject()
	{

		if(meteor)
		{
			MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().collectables[puzzleId] = 1;
			MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveCollectable(puzzleId);
			
		    // Only an exact count of 5 activates the all-collected state.
		    if(MonoSingleton<GameStateManager>.Instance.CheckMeteorCollected() == 5)
		    {
			    AllMeteorCollectedState.SetActive(true);
		    }
			
			Cylinder.collider.isTrigger = true;
			yield return new WaitForEndOfFrame();
			
		}
		else if(flag)
		{
			Cylinder.collider.isTrigger = true;
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	void LateUpdate()
	{
		// excavatorAnimation deactivates itself at the end of RestoreObjects, and that is the
		// signal that the pickup is over.
		if(startChecking && !excavatorAnimation.gameObject.activeSelf)
		{
			MonoSingleton<GameStateManager>.Instance.RemoveTracksLock();  
			MonoSingleton<GameStateManager>.Instance.gui.showMenuBar = true;
			MonoSingleton<GameStateManager>.Instance.SetPause(false);
			startChecking = false;
			gameObject.SetActive(false);
		}
	}
}
