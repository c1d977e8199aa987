/*
 * Puzzle entrance. An object on layer 13 or 14 entering shows the puzzle text and plays a sound;
 * staying inside runs StartAnimation, which pauses the game, solidifies the cylinder, switches the
 * camera, moves the excavator, restores the puzzle's objects and shows the flag or collectable.
 * LateUpdate waits for the excavator animation object to turn off before releasing the tracks
 * lock. Bumping the cylinder before ever entering shows a locked message.
 */
using UnityEngine;
using System.Collections;

public class OnPuzzleBoundary : MonoBehaviour 
{
	public Color CylinderColorOnTrigger;
	
	public Texture CylinderTextureOnTrigger;
	
	public AudioClip 	soundOnTrigger;
		
	public GameObject 	ChukMsgOnLockedPuzzle;
	
	public GameObject 	PuzzleText;
	
	public GameObject  MeteorEnableState;
	 
	public int puzzleId;
	
	/// <summary>
	/// alreadyhit arms the sequence on entry and is cleared inside StartAnimation; inpuzzle stays
	/// true after the first entry.
	/// </summary>
	bool alreadyhit = false;
	bool startTimer = false;
	float timer;
	
	bool inpuzzle = false;
	
	public Transform target_MoveToPosition;
	
	public MoveToExcavator excavatorAnimation;
	
	GameObject Cylinder;
	
	bool animation_started  = false;
	
	void Start()
	{
		Cylinder = gameObject;
	}
	
	void OnTriggerEnter(Collider other)
	{	
		if(other.gameObject.layer == 13 || other.gameObject.layer == 14)
		{
			if(!alreadyhit)
			{
				if(PuzzleText != null)
					PuzzleText.SetActive(true);
				
				if(soundOnTrigger != null)
					GameStateManager.Instance.PlaySound(soundOnTrigger);
					
				alreadyhit = true;
				inpuzzle = true;
			}
		}	
	}
	
	
	void OnCollisionEnter(Collision col)
	{
		if(!inpuzzle)
		{
			if(!startTimer)
			{
				if(ChukMsgOnLockedPuzzle != null)
					ChukMsgOnLockedPuzzle.SetActive(true);
				
				timer = Time.time;
				startTimer = true;
			}
			else
			{
				// The locked message is shown at most once per 10 seconds: after that gap a
				// collision only clears startTimer, so the next collision shows it again.
				if(Time.time - timer >= 10)
					startTimer = false;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		animation_started = false;
	}
	
	void OnTriggerStay(Collider other)
	{	
		if(other.gameObject.layer == 13 || other.gameObject.layer == 14)
		{
			// animation_started stops the coroutine from restarting on every stay frame; it is
			// reset on exit.
			if(alreadyhit && !animation_started)
			{
				StartCoroutine("StartAnimation");
				animation_started = true;
			}
		}
	}
	
	IEnumerator  StartAnimation()
	{
		GameStateManager.Instance.SetHoldPosition(true);
		GameStateManager.Instance.gui.showMenuBar = false;
		GameStateManager.Instance.SetPause(true);
		
		yield return new WaitForEndOfFrame();
		
		Cylinder.renderer.material.SetTexture("_MainTex", CylinderTextureOnTrigger);
		
		yield return new WaitForEndOfFrame();
		
		alreadyhit = false;
		// With the trigger off the cylinder becomes solid, so later contacts arrive as collisions
		// instead of trigger events.
		Cylinder.collider.isTrigger = false;
		
		excavatorAnimation.gameObject.SetActive(true);
		
		yield return new WaitForEndOfFrame();
		
		startChecking = true;
		
		GameStateManager.Instance.switchCamera.ToggleCam(true);
		
		GameStateManager.Instance.MoveExcavatorToTarget(target_MoveToPosition, true);
		
		
		// Waits for the camera switch to finish and for the game state to report the excavator
		// loaded before restoring puzzle objects.
		while(GameStateManager.Instance.switchCamera.switching)
			yield return new WaitForEndOfFrame();
		
		
		while(!GameStateManager.Instance.loadExcavator)
			yield return new WaitForEndOfFrame();
		
		
		LoadPuzzleDynamicObjs(puzzleId);
		
		yield return new WaitForEndOfFrame();
		
		
		flag = false;
			
		// A 1 in the profile's collectables for this puzzle means it is already collected: the
		// green flag is shown and flag makes LateUpdate unpause; otherwise the collectable and
		// meteor state appear and the pause stays.
		if(GameStateManager.Instance.profileManager.GetCurrentProfile().collectables[puzzleId] == 1)
		{
			GameStateManager.Instance.puzzleManager.puzzlesData[puzzleId].GreenFlag.SetActive(true);
			flag = true;
		}
		else
		{
			GameStateManager.Instance.puzzleManager.puzzlesData[puzzleId].Collectable.SetActive(true);
			MeteorEnableState.SetActive(true);
		}		
		
		yield return new WaitForEndOfFrame();
		
		excavatorAnimation.StartAnimation();
	}
	
	void LoadPuzzleDynamicObjs(int id)
	{
		PuzzleManager m = GameStateManager.Instance.puzzleManager;
		for(int i=0; i<m.objects[id].dynamicPuzzleObjs.Length; i++)
		{
			// Objects with a Rigidbody go 0.1 units above their saved position, others exactly
			// back; indices match the arrays PuzzleManager filled at start.
			if((m.objects[id].dynamicPuzzleObjs[i].GetComponent<Rigidbody>()))
				m.objects[id].dynamicPuzzleObjs[i].position = m.objects[id].dynamicPuzzleObjPos[i] + new Vector3(0,.1f,0);
			else
				m.objects[id].dynamicPuzzleObjs[i].position = m.objects[id].dynamicPuzzleObjPos[i];
			
			m.objects[id].dynamicPuzzleObjs[i].rotation = m.objects[id].dynamicPuzzleObjRot[i];
		}	
	}
	
	bool startChecking = false;
	bool flag = false;
	
	void LateUpdate()
	{
		if(startChecking)
		{
			if(!excavatorAnimation.gameObject.activeSelf)
			{
				GameStateManager.Instance.RemoveTracksLock();
				
				if(flag)
				{
					GameStateManager.Instance.gui.showMenuBar = true;
					GameStateManager.Instance.SetPause(false);
				}
				
				startChecking = false;
			}
		}
	}
}
