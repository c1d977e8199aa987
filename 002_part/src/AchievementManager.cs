/*
 * On every enable, hides each listed achievement object the current profile has already earned and
 * shows the rest, using one index for both the flag and the object.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {

	public GameObject[] JobAchievements;
	public int[] CheckJobSpecificAchievements;
	
	void OnEnable(){
		foreach(int index in CheckJobSpecificAchievements){
			if(GameStateManager.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[index]){
				JobAchievements[index].SetActive(false);
			} else {
				JobAchievements[index].SetActive(true);
			}
		}
	}
}
