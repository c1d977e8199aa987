/*
 * Builds the end-of-job results screen and credits the current profile once, in Start. Start first
 * removes the SC and XP this job gave on an earlier run. The Calc methods then add to
 * TotalSCEarned and TotalXPEarned in a fixed order and write the label text. UpdateProfileData
 * stores and adds the new award, CheckBonusLevelUnlock reads the raised XP total, and the profile
 * is saved. OnGUI draws the labels every frame, with badge items gated by bool flags, and the
 * three buttons hand control back to the in-game gui.
 */
using UnityEngine;

public class JobCompletionWindow : MonoBehaviour {

	public GUIItemData Background;
	public GUIItemData Heading;

	public GUIItemData ProfileName;
	
	public GUIItemData timeforJob;
	public GUIItemData JobCompletionSC;
	public GUIItemData JobCompletionXP;

	/// <summary>
	/// Set in the inspector, these only appear as the maximum after the slash in the time bonus
	/// labels, e.g. "$150/$300".
	/// </summary>
	public TextLabel TimeBonusSC;
	public TextLabel TimeBonusXP;
	public int TotalTimeBonusSC;
	public int TotalTimeBonusXP;

	public TextLabel SafetyBonusSC;
	public TextLabel SafetyBonusXP;

	public TextLabel FlawlessXP;
	public TextLabel SpeedDeamonXP;
	public TextLabel PristinePaycheckXP;
	
	public TextLabel Cash;
	
	public TextLabel CashEarned;
	public TextLabel XP;
	public GUIItemData Achievements;
	
	public GUIItemData SpBonus_Flawless;
	public GUIItemData SpBonus_SpeedDemon;
	public GUIItemData SpBonus_XP;

	public GUIItemData SkillBonus_BackOnTrack;
	public GUIItemData SkillBonus_Swervin;
	public GUIItemData SkillBonus_KingoftheHill;

	public GUIItemData JobScreen;
	public GUIItemData Restart;
	public GUIItemData NextJob;
	public InGameGUI gui;
	public int nextJob;
	/// <summary>
	/// Ascending time thresholds in seconds. CalcTimeBonus and CalcSpecialBonus read indices 0 to
	/// 2, so the array needs at least three entries.
	/// </summary>
	public int[] SecondsToCompare;

	/// <summary>
	/// Compared for equality with the summed SC in CalcSpecialBonus to grant Pristine Paycheck.
	/// </summary>
	public int TotalJobScoopCredits;
	public TextLabel TotalEarned;
	public TextLabel TotalEarnedSC;
	public TextLabel TotalEarnedXP;
	public TextLabel AccumulativeSC;
	public TextLabel AccumulativeXP;

	public GUIItemData BonusButton;

	/// <summary>
	/// Index into the profile's jobData, copied from GameStateManager.curJobId in Start before any
	/// Calc method runs.
	/// </summary>
	private int currJobIndex;
	private int TotalTimeInSeconds;
	/// <summary>
	/// Running totals for this run. Each Calc method adds to them, so they must start at zero, and
	/// Start, which Unity runs once per instance, is the only place they are built.
	/// </summary>
	private int TotalSCEarned=0;
	private int TotalXPEarned=0;

	/// <summary>
	/// Set by CalcSpecialBonus and CheckBonusLevelUnlock; OnGUI draws each badge only while its
	/// flag is true.
	/// </summary>
	private bool Flawless;
	private bool SpeedDeamon;
	private bool PristinePaycheck;
	private bool BackOnTrack;
	private bool Swervin;
	private bool KingoftheHill;

	public JobCompletionWindow(){
	}
	
	/// <summary>
	/// The navigation handlers reactivate the in-game gui before deactivating this window, since
	/// OnEnable and Start turn it off.
	/// </summary>
	void onJobScreen(){
		gui.gameObject.SetActive(true);
		gui.OnJobSelectionButton();
		gameObject.SetActive(false);
	}
	void OnRestartJob(){
		gui.gameObject.SetActive(true);
		gui.OnRestart();
		gameObject.SetActive(false);
	}
	void OnNextJob(){
		gui.gameObject.SetActive(true);
		// Shows the loading screen through the GameStateManager's gui, then loads the scene
		// numbered nextJob.
		GameStateManager.Instance.gui.ShowLoading(true);
		GameStateManager.Instance.LoadLevel(nextJob);
		gameObject.SetActive(false);
	}

	void OnBonusUnlock(){
	}
		
	/// <summary>
	/// Hides the in-game gui whenever the window is shown. The profile name is refreshed here
	/// because Start runs only on the first enable.
	/// </summary>
	void OnEnable(){
		gui.gameObject.SetActive(false);
		ProfileName.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().userName;
	}
	
	void Start () {
		JobScreen.RegisterOnClick(onJobScreen);
		Restart.RegisterOnClick(OnRestartJob);
		NextJob.RegisterOnClick(OnNextJob);
		BonusButton.RegisterOnClick(OnBonusUnlock);
		
		gui.gameObject.SetActive(false);
		ProfileName.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().userName;
		currJobIndex= GameStateManager.Instance.curJobId;
		
		// Removes the award this job gave on an earlier run, which UpdateProfileData stored in the
		// BeforeJobStart fields. Example: a total of 1000 SC with 300 stored gives 700, and a new
		// 400 award then makes 1100, so replays replace the job's award rather than add to it.
		GameStateManager.Instance.profileManager.GetCurrentProfile().totalScoopCredits -= 
			GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].scoopCreditsBeforeJobStart;
		
		GameStateManager.Instance.profileManager.GetCurrentProfile().totalXP -=
			GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].XPBeforeJobStart;
		// Clamped so that a total smaller than the stored award never leaves a negative balance.
		if(GameStateManager.Instance.profileManager.GetCurrentProfile().totalXP < 0){
			GameStateManager.Instance.profileManager.GetCurrentProfile().totalXP =0;
		}
		if(GameStateManager.Instance.profileManager.GetCurrentProfile().totalScoopCredits < 0){
			GameStateManager.Instance.profileManager.GetCurrentProfile().totalScoopCredits=0;
		}
		
		// Order matters. CalcSpecialBonus reads TotalTimeInSeconds from CalcTimeBonus and the SC
		// sum from the three methods before it, and the totals must be final before
		// UpdateProfileData.
		CalcJobCompletionBonus();
		CalcTimeBonus();
		CalcSafetyBonus();
		CalcSpecialBonus();
		CalcTotalJobBonus();
		
		// The profile is credited before the unlock checks and the career summary so both see the
		// new XP and SC totals; saving comes last.
		UpdateProfileData();
		CheckBonusLevelUnlock();
		CalcCareerSummary();
		GameStateManager.Instance.profileManager.GetCurrentProfile().Save();
		}
	
	void CalcJobCompletionBonus(){
		// The base completion award is counted with no condition.
		JobCompletionSC.content.text ="$"+ GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].JobCompletion_SC.ToString();
		JobCompletionXP.content.text =GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].JobCompletion_XP.ToString()+" XP";
		TotalSCEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].JobCompletion_SC;
		TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].JobCompletion_XP;
	}
	
	/// <summary>
	/// In countdown mode the timer holds time left, so elapsed time is taken from
	/// MaxJobTimeInMinutes. Example: 10 minutes max with the timer at 7:20 gives 2:40.
	/// </summary>
	void CalcTimeBonus(){
		int min,sec;
		// Remaining-time case: a partly used minute counts as started. With 10 minutes max and the
		// timer at 7:00 the result is 3:00, while any nonzero seconds take one more minute off.
		if(GameStateManager.Instance.timer.countDown){
			min = GameStateManager.Instance.MaxJobTimeInMinutes - GameStateManager.Instance.timer.min - (GameStateManager.Instance.timer.sec > 0 ? 1 : 0);
			sec = (60 - GameStateManager.Instance.timer.sec) % 60;
		}else{
			min = GameStateManager.Instance.timer.min;
			sec = GameStateManager.Instance.timer.sec;
		}
		// Seconds below 10 get a leading zero, giving 2:05 rather than 2:5.
		if(sec<10){
			timeforJob.content.text =min+":0"+sec;
		}else{
			timeforJob.content.text =min+":"+sec;
		}
		TotalTimeInSeconds = min*60+sec;
		// Picks one of four tiers. With SecondsToCompare {120, 240, 360}, 100 s is LeadFoot, 200 s
		// HorsePower, 300 s LollyGagger and 400 s SlowPoke. Each label shows the earned amount
		// over the inspector maximum.
		if(TotalTimeInSeconds <= SecondsToCompare[0]){
			TimeBonusSC.data.content.text = "$"+GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LeadFoot_SC +"/$"+ TotalTimeBonusSC;
			TimeBonusXP.data.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LeadFoot_XP +"/"+TotalTimeBonusXP+" XP";
			TotalSCEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LeadFoot_SC;
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LeadFoot_XP;
		}else if(TotalTimeInSeconds > SecondsToCompare[0] && TotalTimeInSeconds <= SecondsToCompare[1]){
			TimeBonusSC.data.content.text ="$"+ GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].HorsePower_SC+"/$"+ TotalTimeBonusSC;
			TimeBonusXP.data.content.text =GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].HorsePower_XP +"/"+TotalTimeBonusXP+" XP";
			TotalSCEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].HorsePower_SC;
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].HorsePower_XP;
		}else if(TotalTimeInSeconds > SecondsToCompare[1] && TotalTimeInSeconds <= SecondsToCompare[2]){
			TimeBonusSC.data.content.text = "$"+GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LollyGagger_SC+"/$"+ TotalTimeBonusSC;
			TimeBonusXP.data.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LollyGagger_XP+"/"+ TotalTimeBonusXP+" XP";
			TotalSCEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LollyGagger_SC;
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].LollyGagger_XP;
		}else if(TotalTimeInSeconds > SecondsToCompare[2]){
			TimeBonusSC.data.content.text = "$"+GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SlowPoke_SC+"/$"+TotalTimeBonusSC;
			TimeBonusXP.data.content.text =GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SlowPoke_XP+"/"+TotalTimeBonusXP+" XP";
			TotalSCEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SlowPoke_SC;
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SlowPoke_XP;
		}
	}
	
	void CalcSafetyBonus(){
		int safetyXP;
		int safetySc;
		// The GameStateManager's XP and SC counts are subtracted from the job's full safety bonus
		// and clamped at zero. Example: SafetyBonus_SC 500 with SC 120 gives $380/$500; with SC
		// 600 it gives $0/$500.
		safetyXP = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SafetyBonus_XP - GameStateManager.Instance.XP;
		safetySc = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SafetyBonus_SC - GameStateManager.Instance.SC;
		if(safetyXP<0){safetyXP=0;}
		if(safetySc<0){safetySc=0;}
		SafetyBonusSC.data.content.text = "$"+safetySc +"/$"+ GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SafetyBonus_SC;
		SafetyBonusXP.data.content.text = safetyXP + "/" + GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SafetyBonus_XP+" XP";
		TotalSCEarned += safetySc;
		TotalXPEarned += safetyXP;

	}
	
	void CalcSpecialBonus(){
		FlawlessXP.data.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].Flawless_XP+"XP";
		// Flawless needs both counts to be zero, the case where the full safety bonus was paid.
		// The gold colour marks the label as earned.
		if(GameStateManager.Instance.XP == 0 && GameStateManager.Instance.SC == 0){
			FlawlessXP.data.style.normal.textColor = new Color32(242,204,49,255);
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].Flawless_XP;
			Flawless = true;
		}
		
		SpeedDeamonXP.data.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SpeedDemon_XP +"XP";
		// Same test as the LeadFoot tier, so Speed Demon is earned exactly when the fastest time
		// bonus was.
		if(TotalTimeInSeconds <= SecondsToCompare[0]){
			SpeedDeamonXP.data.style.normal.textColor = new Color32(242,204,49,255);
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].SpeedDemon_XP;
			SpeedDeamon = true;
		}
		
		PristinePaycheckXP.data.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].PristinePaycheck_XP+"XP";
		// TotalSCEarned here is completion plus time plus safety SC. This bonus adds XP only, so
		// it leaves the SC sum it just tested unchanged.
		if(TotalSCEarned == TotalJobScoopCredits){
			PristinePaycheckXP.data.style.normal.textColor = new Color32(242,204,49,255);
			TotalXPEarned += GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].PristinePaycheck_XP;
			PristinePaycheck = true;
		}

	}

	void CalcTotalJobBonus(){
		TotalEarnedSC.data.content.text = "$"+TotalSCEarned;
		TotalEarnedXP.data.content.text = TotalXPEarned+"XP";

	}

	/// <summary>
	/// Unlocks jobData 6, 7 and 8 once totalXP reaches 5000, 14000 and 30000. The locked test means
	/// each banner flag is set only in the run that crosses its threshold, and one run can unlock
	/// several at once.
	/// </summary>
	void CheckBonusLevelUnlock(){
		if (GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[6].locked !=0 &&
			GameStateManager.Instance.profileManager.GetCurrentProfile ().totalXP >= 5000) {
			GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[6].locked =0;
			SkillBonus_Swervin.content.text = "Swervin - Skill Bonus 1 Unlocked!";
			Swervin = true;
		}
		if (GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[7].locked !=0 &&
			GameStateManager.Instance.profileManager.GetCurrentProfile ().totalXP >= 14000) {
			GameStateManager.Instance.profileManager.GetCurrentProfile ().jobData [7].locked=0;
			SkillBonus_KingoftheHill.content.text = "King of the Hill - Skill Bonus 2 Unlocked!";
			KingoftheHill = true;
		}
		if (GameStateManager.Instance.profileManager.GetCurrentProfile ().jobData [8].locked !=0 &&
			GameStateManager.Instance.profileManager.GetCurrentProfile ().totalXP >= 30000) {
			GameStateManager.Instance.profileManager.GetCurrentProfile ().jobData [8].locked=0;
			SkillBonus_BackOnTrack.content.text = "Back On Track - Skill Bonus 3 Unlocked!";
			BackOnTrack = true;
		}
	}

	/// <summary>
	/// Reads the profile after UpdateProfileData, so CashEarned and AccumulativeSC both show the
	/// new SC total.
	/// </summary>
	void CalcCareerSummary(){
		AccumulativeSC.data.content.text = "$"+GameStateManager.Instance.profileManager.GetCurrentProfile().totalScoopCredits;
		AccumulativeXP.data.content.text = GameStateManager.Instance.profileManager.GetCurrentProfile().totalXP + "XP";
		CashEarned.data.content.text = "$"+GameStateManager.Instance.profileManager.GetCurrentProfile().totalScoopCredits;
		int achNum=0;
		// Counts the true entries, so the label reads like 4/12.
		foreach(bool each in GameStateManager.Instance.profileManager.GetCurrentProfile ().achievements.achievementArray){
			if(each){
				achNum++;
			}
		}
		Achievements.content.text = achNum.ToString()+"/"+GameStateManager.Instance.profileManager.GetCurrentProfile ().achievements.achievementArray.Length.ToString();
	}

	void OnGUI () {
		// Applies the shared transform matrix before any item is drawn, so this window uses the
		// same GUI coordinate space as the others.
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		
		Background.Show();
		Heading.Show();
		ProfileName.Show();
		timeforJob.Show();
		JobCompletionSC.Show();
		JobCompletionXP.Show();
		TimeBonusSC.Show();
		TimeBonusXP.Show();
		SafetyBonusXP.Show();
		SafetyBonusSC.Show();
		FlawlessXP.Show();
		SpeedDeamonXP.Show();
		PristinePaycheckXP.Show();
		// Badge items are drawn only when their flags were set during Start.
		if(Flawless){SpBonus_Flawless.Show();}
		if(SpeedDeamon){SpBonus_SpeedDemon.Show();}
		if(PristinePaycheck){SpBonus_XP.Show();}
		if(BackOnTrack){SkillBonus_BackOnTrack.Show();}
		if(Swervin){SkillBonus_Swervin.Show();}
		if(KingoftheHill){SkillBonus_KingoftheHill.Show();}
		TotalEarned.Show();
		TotalEarnedSC.Show();
		TotalEarnedXP.Show();
		AccumulativeSC.Show();
		AccumulativeXP.Show();
		JobScreen.Show();
		Restart.Show();
		NextJob.Show();
		CashEarned.Show();
		Achievements.Show();
	}
	
	/// <summary>
	/// Stores this run's award for the job so the next completion of the same job can subtract it
	/// in Start, then adds it to the profile totals.
	/// </summary>
	void UpdateProfileData(){
		GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].XPBeforeJobStart = TotalXPEarned;
		GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[currJobIndex].scoopCreditsBeforeJobStart = TotalSCEarned;
		GameStateManager.Instance.profileManager.GetCurrentProfile().totalScoopCredits += TotalSCEarned;
		GameStateManager.Instance.profileManager.GetCurrentProfile ().totalXP += TotalXPEarned;
	}
}
