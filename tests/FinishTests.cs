/*
 * Drives the end of a job through the GUI and checks both what is drawn and what is saved. Each
 * test starts the host and makes the profile "Ann" with Profile, loads a job scene with Load, then
 * either steers the machine through both flags with tilt commands or opens the payout sheet
 * directly with Payout. GameStateManager and the current profile are read through the static Game
 * and Ann properties, so each assertion sees whichever scene and profile are live at that moment.
 * Saved values are read back from the per-test PlayerPrefs file under keys that begin with the
 * profile's name.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a job in the example's job level: the foreman's end message, the success menu, the
/// payout sheet (JobCompletionWindow) and what it saves, and an achievement earned on the way.
/// </summary>
public class FinishTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }
	/// <summary>
	/// Read again on every access, so it follows the profile the profile panel has selected rather
	/// than holding one object.
	/// </summary>
	static ProfileData Ann { get { return Game.profileManager.GetCurrentProfile(); } }

	/// <summary>
	/// The menu has to be running before its profile panel can be clicked, so the host starts
	/// first; the base then makes and selects "Ann", and its returned profile is dropped because
	/// Ann reads it back.
	/// </summary>
	void Profile()
	{
		host.Start();
		base.Profile();
	}

	/// <summary>Loads a job level as the menu does and runs past its start.</summary>
	void Load(int level)
	{
		Application.LoadLevelAsync(level);
		// The && binds first, so the loop runs at least 5 frames and at most 10: a level that
		// loads after 2 frames still gets 5, and one that never loads stops at 10.
		for (int i = 0; i < 10 && Application.loadedLevel != level || i < 5; i++) host.Frame();
		Run("wait 1");
	}

	/// <summary>Drives on a device into the first flag, turns and drives into the second, the last task.</summary>
	string CollectBothFlags()
	{
		// The tilt commands below steer the machine as a device's accelerometer would; the
		// platform is not set back afterwards.
		Application.platform = RuntimePlatform.Android;
		// Forward, turn, forward, then flat to stop; Run returns only what the final "wait 1"
		// drew, which is where callers look for the end message.
		return Run("tilt 0 0.6 -0.8", "wait 1.5", "tilt 0.6 0 -0.8", "wait 2.2", "tilt 0 0.6 -0.8", "wait 2.5", "tilt 0 0 -1", "wait 1");
	}

	/// <summary>Opens the loaded job's payout sheet as the success menu's Next does.</summary>
	JobCompletionWindow Payout()
	{
		// Calls the handler that the success menu's Next button calls instead of clicking it; the
		// 0.1 second wait lets the sheet appear before its window field is returned.
		Scenes.Gui.OnNextJob();
		Run("wait 0.1");
		return Scenes.Job.jobCompletionWIndow;
	}

	[Fact]
	public void FinishingJob1ShowsTheEndMessageThenThePayoutSheetSavesItAndNextJobLoadsJob2()
	{
		Profile();
		Load(Scenes.FirstJob);
		Assert.Contains("Label: Well done.", CollectBothFlags());
		// Three seconds after the end message the success menu replaces it; the button names are
		// matched exactly as the GUI spells them.
		Assert.Equal("Box: InGameMenuBackground\nLabel: Job Completed\nButton: JobSelectionButton\nButton: RestrartButton\nButton: NexJobtButton", Run("wait 3"));
		// The profile's key for job 0 already holds 1 while the success menu is showing, before
		// the payout sheet opens.
		Assert.Equal(1, PlayerPrefs.GetInt("AnnJD0JCO"));

		// Built in the sheet's format, with the minutes unpadded and the seconds in two digits, so
		// 0 minutes and 7 seconds gives "0:07".
		string time = Game.timer.min + ":" + Game.timer.sec.ToString("00");
		// The totals add up from the parts: XP is 1500 + 500 + 500 + 3 × 250 = 3250, and money is
		// 1000 + 500 + 500 = 2000.
		Assert.Equal("Box: Background\nLabel: Heading\nLabel: Ann\nLabel: " + time + "\nLabel: $1000\nLabel: 1500 XP\n"
			+ "Label: $500/$500\nLabel: 500/500 XP\nLabel: 500/500 XP\nLabel: $500/$500\nLabel: 250XP\nLabel: 250XP\nLabel: 250XP\n"
			+ "Label: SpBonus_Flawless\nLabel: SpBonus_SpeedDemon\nLabel: SpBonus_XP\nLabel: TotalEarned\nLabel: $2000\nLabel: 3250XP\n"
			+ "Label: $2000\nLabel: 3250XP\nButton: JobScreen\nButton: Restart\nButton: NextJob\nLabel: $2000\nLabel: 0/22", Run("click NexJobtButton"));
		// Opening the sheet hides the in-game GUI and leaves the game paused.
		Assert.True(!Scenes.Gui.gameObject.activeSelf && Game.IsPaused());
		// The saved career totals match the totals shown on the sheet.
		Assert.Equal(3250, PlayerPrefs.GetInt("AnnXP"));
		Assert.Equal(2000, PlayerPrefs.GetInt("AnnSC"));

		// NextJob loads the next scene index and sets the current job id to 1.
		Run("click NextJob", "wait 1");
		Assert.Equal(Scenes.FirstJob + 1, Application.loadedLevel);
		Assert.Equal(1, Game.curJobId);
	}

	[Fact]
	public void DrivingForwardInJob2EarnsSpinThatTrackOnceWithItsXpAndTheMenuTicksIt()
	{
		Profile();
		Load(Scenes.FirstJob + 1);
		// Gets past the level's start before any input is given.
		Run("wait 5");
		Application.platform = RuntimePlatform.Android;
		string earned = Run("tilt 0 0.6 -0.8", "wait 1.5");
		Assert.Contains("Texture: GreenFlashUp", earned);
		Assert.Contains("Box: Spin That Track\n+150XP", earned);
		// The forward drive of the next line earns the achievement, and its 150 XP is saved
		// straight away rather than at payout.
		Assert.Contains("Label: 150\n", earned);
		Assert.True(Ann.achievements.achievementArray[0]);
		Assert.Equal(1, PlayerPrefs.GetInt("AnnAC0"));
		Assert.Equal(150, PlayerPrefs.GetInt("AnnXP"));

		// Stopping and driving forward again does not pay the achievement a second time, so the
		// total stays at 150.
		Run("tilt 0 0 -1", "wait 2", "tilt 0 0.6 -0.8", "wait 2", "tilt 0 0 -1");
		Assert.Equal(150, Ann.totalXP);

		Application.platform = RuntimePlatform.LinuxPlayer;
		Scenes.Gui.OnJobSelectionButton();
		Run("wait 1");
		// The two Back clicks leave the job list for the main menu; only the first achievement is
		// ticked, and the one after it is not.
		Assert.Contains("Texture: ActiveAchievement\nLabel: Spin That Track\nTexture: InactiveAchievement", Run("click BackButton", "click BackButton", "click AchievementsButton"));
	}

	[Fact]
	public void ReplayingAJobReplacesItsEarlierPayoutInTheCareerTotalsAndJobScreenLeaves()
	{
		Profile();
		Load(Scenes.FirstJob);
		CollectBothFlags();
		Run("wait 3", "click NexJobtButton");
		// The first completion pays the full 3250 XP.
		Assert.Equal(3250, Ann.totalXP);

		// The replay costs a safety penalty: safety pays 380, Flawless and Pristine Paycheck are lost.
		Run("click Restart", "wait 2");
		Game.DeduceXP(120);
		Game.DeduceSC(120);
		CollectBothFlags();
		// The replay's payout takes the place of the earlier one instead of adding to it: the
		// totals become 1880 and 2630, not 2000 + 1880 and 3250 + 2630.
		Assert.Contains("Label: $1880\nLabel: 2630XP\nLabel: $1880\nLabel: 2630XP", Run("wait 3", "click NexJobtButton"));
		Assert.Equal(2630, PlayerPrefs.GetInt("AnnXP"));
		Assert.Equal(1880, PlayerPrefs.GetInt("AnnSC"));

		// JobScreen on the sheet returns to the menu scene.
		Run("click JobScreen", "wait 1");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
	}

	[Fact]
	public void ReachingFiveFourteenAndThirtyThousandXpUnlocksBonusJobsOneTwoAndThree()
	{
		Profile();
		// Adding the 3250 payout gives 4999, 5000, 14000 and 30000, which is one short of the
		// first threshold and then exactly each of the three thresholds.
		int[] before = { 1749, 1750, 10750, 26750 };
		// Each string holds the lock flags of bonus jobs 6, 7 and 8 in that order, with 1 meaning
		// locked; at 4999 all three stay at 1.
		string[] unlocked = { "111", "011", "001", "000" };
		for (int i = 0; i < before.Length; i++)
		{
			Load(Scenes.FirstJob);
			Ann.totalXP = before[i];
			// Zeroed so that the payout adds its full 3250 to whatever totalXP was set to, which
			// the check below confirms.
			Ann.jobData[0].XPBeforeJobStart = 0;
			Payout();
			string sheet = string.Join("\n", Host.Drawn());
			Assert.Equal(before[i] + 3250, Ann.totalXP);
			Assert.Equal(unlocked[i], "" + PlayerPrefs.GetInt("AnnJD6LCK") + PlayerPrefs.GetInt("AnnJD7LCK") + PlayerPrefs.GetInt("AnnJD8LCK"));
			// The unlock message is shown only on the pass that crosses 5000; the pass that
			// reaches 14000 starts above 5000 already.
			Assert.Equal(i == 1, sheet.Contains("Label: Swervin - Skill Bonus 1 Unlocked!"));
		}
	}

	[Fact]
	public void ACountdownJobShowsTheTimeTakenFromTheTimeLeft()
	{
		Profile();
		Load(Scenes.FirstJob + 4);
		// Stopped so that the values set below cannot tick away before the sheet reads them.
		Game.timer.StopTimer();
		Game.timer.min = 7;
		Game.timer.sec = 20;
		JobCompletionWindow sheet = Payout();
		// 2:40 is 10:00 minus the 7:20 that is left, so for this job the time taken is counted
		// down from a ten-minute limit.
		Assert.Equal("2:40", sheet.timeforJob.content.text);
		Assert.Equal("600/900 XP", sheet.TimeBonusXP.data.content.text);
	}
}
