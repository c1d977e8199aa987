using UnityEngine;
using Xunit;

/// <summary>
/// The hazards of the job level (example/Hazards.cs) as a player meets them: the trench's safety
/// violation, its repeat while staying in it, the job clock with its penalties, and failure.
/// </summary>
public class SafetyTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }

	/// <summary>A profile, then the level loaded as the menu loads it, and its start played through.</summary>
	void Play(int level)
	{
		host.Start();
		Profile();
		Application.LoadLevelAsync(level);
		Run("wait 7");
		Assert.Equal(level, Application.loadedLevel);
	}

	/// <summary>Turns left on the spot and drives forward until the trench charges or the machine's front is in it, then lets go.</summary>
	void IntoTheTrench()
	{
		Application.platform = RuntimePlatform.Android;
		Run("tilt -0.6 0 -0.8", "wait 2", "tilt 0 0.6 -0.8");
		for (int i = 0; i < 500 && Scenes.Excavator.position.z > -8 && Game.SC == 0; i++) host.Frame();
		Input.acceleration = new Vector3(0, 0, -1);
	}

	/// <summary>Sets the clock, gives it a penalty through the manager, and returns the last label shown in red.</summary>
	string Penalty(int min, int sec, int seconds)
	{
		Game.timer.min = min;
		Game.timer.sec = sec;
		Game.TimerPanelty(seconds);
		return LastRedLabel();
	}

	string LastRedLabel()
	{
		string shown = null;
		for (int i = 0; i < 100 && (shown == null || Game.gui.TimeLable.showRed); i++)
		{
			host.Frame();
			if (Game.gui.TimeLable.showRed) shown = Game.gui.TimeLable.content.text;
		}
		return shown;
	}

	[Fact]
	public void DrivingIntoTheTrenchTakesItsCreditsXpAndHealthAndAddsFiveRedSecondsWithTheWarning()
	{
		Play(Scenes.FirstJob);
		IntoTheTrench();
		int at = Game.timer.sec;
		Assert.True(Game.SC == 1 && Game.XP == 5 && Game.gui.healthMeter.nCount == 1);
		Assert.Equal("00:" + (at + 5).ToString("00"), LastRedLabel());
		string shown = Run("wait 0.3");
		Assert.Contains("Texture: Health3", shown);
		Assert.Contains("Texture: RedFlash\nLabel: Safety Violation", shown);
		Assert.Contains("Label: Watch it!", shown);
	}

	[Fact]
	public void StayingInTheTrenchChargesAgainOnlyAfterThreeSecondsAndTheThirdHealthPointFailsTheJob()
	{
		Play(Scenes.FirstJob);
		IntoTheTrench();
		Run("wait 2.8");
		Assert.Equal(1, Game.SC);
		Assert.Contains("Label: Strike 2", Run("wait 0.5"));
		Assert.True(Game.SC == 2 && Game.XP == 10 && Game.gui.healthMeter.nCount == 2);
		Assert.Equal("Box: InGameMenuBackground\nLabel: Job Failed\nButton: JobSelectionButton\nButton: RestrartButton\nButton: LoadCheckPoint", Run("wait 3"));
		Assert.True(Game.IsPaused());
		Assert.Equal(3, Game.SC);
	}

	[Fact]
	public void ACountdownAtOneSecondWithAFivePenaltyStopsAtNoughtForTheTimeUpTextAndThenTheJobFails()
	{
		Play(Scenes.FirstJob + 4);
		Assert.Equal("00:00", Penalty(0, 1, 5));
		Assert.Contains("Label: Times Up!", Run("wait 0.5"));
		Assert.False(Game.timer.IsInvoking("CountDownTimerMethod"));
		Assert.Contains("Label: Job Failed", Run("wait 2"));
		Assert.Equal("00:00", Game.gui.TimeLable.content.text);
		Assert.True(Game.IsPaused() && !Game.timer.IsInvoking("CountDownTimerMethod"));
	}

	[Fact]
	public void APenaltyRollsTheLabelsMinuteOverCountingUpAndDownAndStopsTheClockAtTheTimeLimit()
	{
		Play(Scenes.FirstJob);
		Assert.Equal("05:00", Penalty(4, 59, 1));
		Assert.Equal("10:00", Penalty(9, 59, 2));
		Assert.False(Game.timer.IsInvoking("TimerMethod"));
		Application.LoadLevelAsync(Scenes.FirstJob + 4);
		Run("wait 7");
		Assert.Equal("01:59", Penalty(2, 0, 1));
	}

	[Fact]
	public void TheTrenchTakesNothingWhilePausedAndOnlySoundsInFreePlay()
	{
		Play(Scenes.FirstJob);
		IntoTheTrench();
		Run("wait 2.3", "click ChuksMessageButtons", "wait 4");
		Assert.True(Game.IsPaused());
		Assert.True(Game.SC == 1 && Game.gui.healthMeter.nCount == 1);

		Application.LoadLevelAsync(Scenes.FirstJob + 6);
		Run("wait 7");
		IntoTheTrench();
		Run("wait 4");
		Assert.True(Scenes.Excavator.position.z < -8);
		Assert.True(Game.SC == 0 && Game.XP == 0 && Game.gui.healthMeter.nCount == 0 && !Game.gui.RedFlashUp.gameObject.activeSelf);
	}
}
