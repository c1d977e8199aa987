/*
 * Each time the object is enabled, waits one frame. If updateProgress is set, it waits about 1.5
 * more seconds, updates the progress bar and shows the checkpoint. It then records checkpoint data
 * in every case.
 */
using UnityEngine;
using System.Collections;

public class SaveCheckPointOnGoodScoopDrop : MonoBehaviour {

	void OnEnable(){
		StartCoroutine ("SaveCheckpointData");
	}

	IEnumerator SaveCheckpointData(){
		yield return new WaitForEndOfFrame();
		if(updateProgress){
		float step = 1.5f;
		while(step>0f){
			step-=Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		MonoSingleton<GameStateManager>.Instance.updateProgressBar();
		MonoSingleton<GameStateManager>.Instance.gui.ShowCheckPoint();
		}
		MonoSingleton<GameStateManager>.Instance.SetCheckPointData();
	}

	public bool updateProgress = false;
}
