/*
 * Holds the report's GUI items and draws them in Show in a fixed order, buttons last. The script
 * sets no text or click handlers itself, so all content comes from the assigned items.
 */
using UnityEngine;

public class JobReportWindow : MonoBehaviour {

	public GUIItemData background;
	public GUIItemData profileName;
	public GUIItemData[] SpecialBonus = new GUIItemData[3];
	public GUIItemData ProgressBar;
	
	public GUIItemData XPEarned;
	public GUIItemData SCEarned;
	public GUIItemData time;
	public GUIItemData Completion;
	public GUIItemData timeBonus;
	public GUIItemData safetyBonus;
	public GUIItemData TotalCash;
	
	public GUIItemData CashEarned;
	public GUIItemData XP;
	public GUIItemData achievements;

	public GUIItemData JobSelectionButton;
	public GUIItemData RestertButton;
	public GUIItemData NextJobButton;

	void Show () {
		background.Show();
		profileName.Show();
		ProgressBar.Show();
		XPEarned.Show();
		SCEarned.Show();
		time.Show();
		Completion.Show();
		timeBonus.Show();
		safetyBonus.Show();
		// Each SpecialBonus slot, three by default, must be assigned, since Show is called on
		// every element.
		foreach(GUIItemData each in SpecialBonus){each.Show();}
		TotalCash.Show();
		CashEarned.Show();
		XP.Show();
		achievements.Show();
		JobSelectionButton.Show();
		RestertButton.Show();
		NextJobButton.Show();
	}
	
	void GetData(int JobId){

	}
}
