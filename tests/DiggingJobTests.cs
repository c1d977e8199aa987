using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The digging jobs as the example builds them, played on a device with the joysticks: job 1 (the
/// menu's Job 2) fills the truck to its payout, and dirt dumped on the ground fails job 3.
/// </summary>
public class DiggingJobTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }

	/// <summary>Loads the job as the menu does, on a device, past the foreman's opening.</summary>
	void Job(int job, float opening)
	{
		host.Start();
		Profile();
		Application.LoadLevelAsync(Scenes.FirstJob + job);
		Run("wait 1");
		Application.platform = RuntimePlatform.Android;
		Run("wait " + opening);
	}

	/// <summary>A finger held on the screen at (x, y) for that long, then lifted.</summary>
	string Hold(int x, int y, float seconds)
	{
		return Run("touch " + x + " " + y, "wait " + seconds.ToString(CultureInfo.InvariantCulture), "release");
	}

	/// <summary>
	/// Digs ahead (the boom down, the stick in), raises the boom, swings the cab left for that long and
	/// dumps; then closes the bucket, draws the stick out, swings back for that long and lowers the boom.
	/// </summary>
	string DigAndDump(float left, float back)
	{
		Hold(904, 238, 2);
		Hold(120, 98, 1);
		Hold(904, 98, 2.7f);
		if (left > 0) Hold(20, 168, left);
		Hold(974, 168, 2);
		string dumped = Run("wait 1.5");
		Run("wait 2.5");
		Hold(834, 168, 2);
		Hold(120, 238, 1);
		if (back > 0) Hold(190, 168, back);
		Hold(904, 238, 0.7f);
		return dumped;
	}

	[Fact]
	public void Job2DigsThreeScoopsIntoTheTruckEachACheckpointAndTheFullTruckEndsTheJobWithItsPayout()
	{
		Job(1, 10);
		DigAndDump(3, 4.53f);
		Assert.Equal(1, Game.lastCheckPoint);
		Assert.Equal(1, Game.gui.progressBar.nCount);
		DigAndDump(3.4f, 3.47f);
		Assert.Equal(2, Game.lastCheckPoint);
		DigAndDump(2.6f, 0);
		Assert.Contains("Label: Job Completed", Run("wait 8"));
		Assert.Contains("Label: 3/22", Run("click NexJobtButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnnJD1JCO"));
		Assert.Equal("1 1 1", PlayerPrefs.GetInt("AnnAC5") + " " + PlayerPrefs.GetInt("AnnAC6") + " " + PlayerPrefs.GetInt("AnnAC7"));
	}

	[Fact]
	public void GroundDumpsInJob4BringTwoWarningsThenFailTheJobAndLoadCheckpointGoesBackToTheDitchDump()
	{
		Job(3, 16);
		DigAndDump(3, 4);
		Assert.Equal(1, Game.gui.progressBar.nCount);
		Assert.Contains("Label: You enjoy dropping dirt in random places?", DigAndDump(0, 0));
		Hold(190, 168, 0.53f);
		Assert.Contains("Label: Strike 2!", DigAndDump(0, 0));
		Hold(50, 168, 1.06f);
		Assert.Contains("Label: Job Failed", DigAndDump(0, 0));
		Run("click LoadCheckPoint", "wait 4");
		Assert.Equal(1, Game.gui.progressBar.nCount);
		Assert.False(Game.IsPaused());
	}
}
