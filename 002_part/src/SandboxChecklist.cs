/*
 * Checklist screen that lists the five puzzle meteors in a scroll view, each with an active or
 * inactive icon and label according to the profile's collectables. The back button resumes the
 * game and hides the screen.
 */
using UnityEngine;

public class SandboxChecklist : MonoBehaviour 
{
	public GUIItemData 	BackGroundBox;
	public Rect rcAchievementsArea;
	public GUIItemData 	BackButton;
	public GUISkin 	CheckListSkin;
	
	int[] collectableArray;
	
	string[] PuzzleMeteors = new string[5]{"Hopscotch", "Walk the Plank", "Front, Back, Slide to Slide", "Gap Tooth", "Slide N' Ride"};
	public float yMargin;
	
	public Rect	lableRect;
	
	Vector2 scrollPos;
	Rect viewRect;
	
	public void OnBackButton()
	{
		GameStateManager.Instance.gui.OnResumeButton();
		
		this.gameObject.SetActive(false);
	}
	
	public Texture[] ActiveMeteor;
	public Texture[] InactiveMeteor;
	
	public float CheckxDistance;
	
	public float CheckyMargin;	
	public float CheckWidth;
	public float CheckHeight;
	
	// Use this for initialization
	void Start()
	{
		// Content height fits five rows; example: label height 40 and margin 10 give 250. The
		// width is 35 units narrower than the visible area.
		viewRect.height = (lableRect.height * 5f) + yMargin * 5f;
		viewRect.width = rcAchievementsArea.width - 35f;
		
		BackButton.RegisterOnClick(OnBackButton);
	}
	
	public void OnEnable()
	{
		// Read again on each enable, so the list reflects items collected since the screen was
		// last shown.
		collectableArray = GameStateManager.Instance.profileManager.GetCurrentProfile().collectables;
	}
	
	public void OnGUI()
	{
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		GUI.depth = -1;
		GUISkin originalSkin = GUI.skin;
		GUI.skin = CheckListSkin;
	
		BackGroundBox.Show();
		
		scrollPos = GUI.BeginScrollView(rcAchievementsArea, scrollPos, viewRect);
		
		for(int i=0; i<5; i++)
		{
			Rect lableRect_temp = lableRect;
			// Row i sits i times (height plus margin) below the first; with y 20, height 40 and
			// margin 10, row 2 lands at 120. The icon is offset from its row by CheckxDistance and
			// CheckyMargin.
			lableRect_temp.y = lableRect.y + (i * (lableRect.height + yMargin));
			
			Rect meteorBtnRect = lableRect_temp;
			meteorBtnRect.x += CheckxDistance;
			meteorBtnRect.y += CheckyMargin;
			meteorBtnRect.width = CheckWidth;
			meteorBtnRect.height = CheckHeight;
			
			// collectables, ActiveMeteor and InactiveMeteor need at least five entries; collected
			// rows use the default label style, the rest the skin's "Inactive" style.
			if(collectableArray[i] == 1)
			{
				if(ActiveMeteor[i] != null)
					GUI.DrawTexture(meteorBtnRect, ActiveMeteor[i]);
				
				GUI.Label(lableRect_temp, PuzzleMeteors[i]);
			}
			else
			{
				if(InactiveMeteor[i] != null)
					GUI.DrawTexture(meteorBtnRect, InactiveMeteor[i]);
				
				GUI.Label(lableRect_temp, PuzzleMeteors[i], "Inactive");
			}
		}
		
		GUI.EndScrollView();
			
		BackButton.Show();
		
		// Restoring the skin keeps the checklist style out of other OnGUI drawing.
		GUI.skin = originalSkin;
	}
}
