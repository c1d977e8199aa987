/*
 * Tutorial step that checks the camera after each frame's updates and, once its goal is met,
 * activates the listed follow-up objects and turns itself off. Only the first set flag is tested,
 * in the order switch, pinch, pull, drag, and nothing is checked while the game is paused.
 */
using UnityEngine;

public class CameraTasksHandler : MonoBehaviour 
{
	public GestureBasedCameraHandler camHandler;
	
	public bool isSwitchCamState;
	
	public bool isPinchingState;
	
	public bool isPullState;
	
	public bool isDragState;
	
	public GameObject[] EnableBeforeExit;
	
	// Use this for initialization
	void Start () 
	{
		GameStateManager.Instance.isCameraLocked = false;	
	}
	
	void LateUpdate()
	{
		if(GameStateManager.Instance.IsPaused())
			return;
		
		if(isSwitchCamState)
		{
            if (GameStateManager.Instance.switchCamera.switching)
            {
				DestroyState();
			}
		}
		else if(isPinchingState)
		{	
			// Passes once the camera is more than 30 world units from the excavator; the pull step
			// below passes under 7 units.
			if(CalculateCameraDistance() > 30)
			{
				DestroyState();
			}
		}
		else
			if(isPullState)
		{	
			if(CalculateCameraDistance() < 7)
			{
				DestroyState();
			}
		}
		else 
			if(isDragState)
			if(camHandler.swiped)
			{
				DestroyState();
			}
		
	}
	
	float CalculateCameraDistance()
	{
		Vector3 v1 = GameStateManager.Instance.cameraHandler.transform.position;
		Vector3 v2 = GameStateManager.Instance.Excavator.transform.position;
		
		Vector3 diff = v1 - v2;
		
		float distance = diff.magnitude;
		
		return distance;
	}
	
	void DestroyState()
	{
		foreach(GameObject g in EnableBeforeExit)
		{
			g.SetActive(true);
		}
		
		gameObject.SetActive(false);
	}
}
