/*
 * Every LateUpdate, copies the world position and rotation of one of the switch camera's
 * transforms onto this object; followcam, read only in Start, picks which transform.
 */
using UnityEngine;

public class UpdatePosition : MonoBehaviour{
	Transform Target;
	public bool followcam;
	
	public void Start(){
		if(followcam){
			Target = GameStateManager.Instance.switchCamera.FollowCamTransform;
		} else {
			Target = GameStateManager.Instance.switchCamera.ConstantInnerCamTransform;
		}
	}
	
	void LateUpdate () {					
		gameObject.transform.position = Target.position;
		gameObject.transform.rotation = Target.rotation;
	}
}
