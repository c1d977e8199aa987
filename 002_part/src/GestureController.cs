/*
 * Base receiver for the camera gestures GameStateManager sends; every handler is an empty virtual,
 * so subclasses override only what they need.
 */
using UnityEngine;

public class GestureController : MonoBehaviour {

	public bool enableTracking;
	public float zoomSpeed = 1.0f;
	public virtual void OnTap(Vector3 TapPosition)
	{
		
	}
	public virtual void OnSwipe(Vector3 SwipeDelta)
	{
		
	}

	public virtual void OnQuickSwipe(Vector3 SwipeDelta)
	{
		
	}
	
	public virtual void OnZoom(float zoomingDelta)
	{
		
	}
	
	public virtual void OnPan(Vector3 panDelta)
	{
		
	}

	public virtual void OnInputReset()
	{
		
	}
}
