/*
 * Grants one achievement when a collider with the configured tag enters the trigger. It saves the
 * achievement to the current profile, adds XP, enables the listed objects, plays the sound about
 * half a second later and then disables the component. If the profile already has the achievement,
 * it only disables the component.
 */
using UnityEngine;
using System.Collections;

public class AchievementOnCollision : MonoBehaviour {
	
	public string CollidingObjectTag;
	public int AchievementIndex;
	public AudioClip AchievementSound;
	public GameObject [] EnableBeforeExit;
	
	void OnTriggerEnter(Collider c){
		if(c.gameObject.tag == CollidingObjectTag){
			if(GameStateManager.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[AchievementIndex]){
				enabled=false;
				return;
			}
			StartCoroutine("DoStuffAndExit");
		}
	}

	IEnumerator DoStuffAndExit () {
		GameStateManager.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(AchievementIndex);
		GameStateManager.Instance.gui.AddXP();
		foreach(GameObject obj in EnableBeforeExit){
			obj.SetActive(true);
		}
		float step =0.5f;
		// Counts down half a second of frame time, one frame end per step; at 60 fps that is about
		// 30 frames before the sound plays.
		while(step>0){
			step -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		GameStateManager.Instance.PlaySound(AchievementSound);
		enabled=false;
		
	}
}
