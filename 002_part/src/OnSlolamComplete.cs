/*
 * The first time it is enabled, it shows the flash-up for achievement 20, sets it and saves; later
 * it pauses the game and shows the bonus checkpoint. It then turns itself off so it can be enabled
 * again.
 */
using UnityEngine;

public class OnSlolamComplete : MonoBehaviour 
{
	public GameObject AchievementFlashUp;
	public GameObject BonusCompleteCheckPoint;
	
	void OnEnable()
	{
		if(!GameStateManager.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[20])
		{
			AchievementFlashUp.SetActive(true);
			GameStateManager.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[20] = true;
			GameStateManager.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(20);
		}
		else
		{
			GameStateManager.Instance.SetPause(true);
			
			BonusCompleteCheckPoint.SetActive(true);
		}
		
		gameObject.SetActive(false);
	}
}
