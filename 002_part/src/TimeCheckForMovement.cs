/*
 * Counts down timeforChecking seconds and then enables and disables the listed objects, once or
 * repeatedly. If the excavator body or arms move, depending on the flags, it deactivates itself
 * instead. A pause restarts the full countdown on resume.
 */
using UnityEngine;

public class TimeCheckForMovement : MonoBehaviour {
private bool StartChecking;
public float timeforChecking;
public bool repeating;

public bool checkForMovement;
public ExcavatorInputHandeler excavatorArmsMovement;
public bool checkForArmsMovement;

private float time;
public GameObject [] EnableOnMovementCheck;
public GameObject [] DisableOnMovementCheck;

private bool wasPaused = false;
	
	void OnEnable(){
	StartChecking = true;
	time = timeforChecking;
	}

	void LateUpdate (){
		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			wasPaused = true;
			return;
		}
		
		if(wasPaused == true)
		{
			this.StartChecking = true;
			time = timeforChecking;
			wasPaused = false;
		}
		// Clearing StartChecking keeps the countdown below from firing in this same frame.
		if(checkForMovement && MonoSingleton<GameStateManager>.Instance.excavatorMovement.IsMoved){
			StartChecking = false;
			gameObject.SetActive(false);
		}
		if(checkForArmsMovement && excavatorArmsMovement.IsMoved){
			StartChecking = false;
			gameObject.SetActive(false);
		}
		if(StartChecking){
			time-=Time.deltaTime;
			// Example: timeforChecking 5 with repeating set switches the objects every 5 unpaused
			// seconds until movement is detected.
			if(time<=0){
				foreach(GameObject o in EnableOnMovementCheck){
					o.SetActive(true);
				}

				foreach(GameObject o in DisableOnMovementCheck){
					o.SetActive(false);
				}

				if(!repeating){
					gameObject.SetActive(false);
				}else{
					StartChecking = true;
					time = timeforChecking;
				}
			}
		}
	
	}
}
