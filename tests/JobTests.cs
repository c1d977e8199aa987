/*
 * Plays a job scene through the same GUI clicks and tilt input that a player would use. Tests
 * start the host and make a profile with Profile, reach the job either through the menu's buttons
 * or with Load, and then drive with DriveUntil, which switches the platform to Android and steps
 * frames until a condition holds. The state being checked lives on the GameStateManager singleton,
 * which the job scene's objects are expected to register themselves with, and on the scene objects
 * that Scenes exposes. Timing matters throughout, because most assertions depend on how many
 * seconds of waits have run.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A job played as the example plays it: picked in the menu, started by its JobSpecifics, run from the
/// HUD and its pause menu, and taken back to its last checkpoint after a failure.
/// </summary>
public class JobTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }

	/// <summary>
	/// Starts the host before the profile panel is used, and returns the "Ann" profile so that a
	/// test can change it.
	/// </summary>
	ProfileData Profile()
	{
		host.Start();
		return base.Profile();
	}

	/// <summary>Loads a level as the menu does.</summary>
	void Load(int level)
	{
		Application.LoadLevelAsync(level);
		// Gives the level 0.1 seconds to load, without playing through its start; callers wait for
		// that themselves.
		host.Run(0.1f);
	}

	/// <summary>Drives forward on a device until the condition holds.</summary>
	void DriveUntil(System.Func<bool> done)
	{
		Application.platform = RuntimePlatform.Android;
		Run("tilt 0 0.6 -0.8");
		// Stops as soon as the condition holds, or after 500 frames if it never does.
		for (int i = 0; i < 500 && !done(); i++) host.Frame();
		// Sets the device flat so the machine stops, without running another frame; the platform
		// stays Android.
		Input.acceleration = new Vector3(0, 0, -1);
	}

	[Fact]
	public void PickingJob1StartsJob0WithTheLoadingImageTheHudAndTheProfilesSkin()
	{
		ProfileData ann = Profile();
		// The profile is changed and saved before the job loads, so the job has to read the skin
		// from the saved profile; BLACK turns out to be skins[1], as the checks below show.
		ann.currentSkin = (int)ObjectSkinType.BLACK;
		ann.Save();
		// The job button's label begins with a space, and the click has to match it.
		Run("click Play", "click Level1", "click  Job 1", "wait 3");
		for (int i = 0; i < 200 && Application.loadedLevel != Scenes.FirstJob; i++) host.Frame();
		// One extra frame after the scene index changes, while the loading image is still being
		// drawn.
		host.Frame();
		Assert.Contains("Texture: LoadingImageISO", string.Join("\n", Host.Drawn()));
		Assert.Equal(0, Game.curJobId);
		Assert.Same(Scenes.Job, Game.jobSpecificData);
		Assert.Same(Scenes.Gui, Game.gui);
		Assert.Same(Scenes.Excavator, Game.Excavator);
		Assert.Same(Scenes.Job.timer, Game.timer);
		Assert.Equal(10, Game.MaxJobTimeInMinutes);

		string hud = Run("wait 2");
		// The HUD clock starts counting up from 00:0x, and health starts full at Health4.
		Assert.Contains("Box: MenuBar\nBox: background\nTexture: Progress\nTexture: Health4\nLabel: 00:0", hud);
		Assert.Contains("Label: Howdy Greenhorn!", hud);
		Assert.False(Game.IsPaused());
		Assert.Same(Scenes.Job.skins[1].mainSkin, GameObject.Find("Body").renderer.sharedMaterial);
		Assert.Same(Scenes.Job.skins[1].tracks, GameObject.Find("LeftTracks").renderer.sharedMaterial);
		// Four more seconds of idling cost no health, and the first flag is still active.
		Assert.True(Run("wait 4").Contains("Texture: Health4") && Scenes.Job.Collectables[0].gameObject.activeSelf);
	}

	[Fact]
	public void PauseMenuResumesOpensOptionsAndTheForemansHistoryRestartsAndLeavesForTheJobList()
	{
		Profile();
		Run("click Play", "click Level1", "click  Job 1", "wait 8");
		string paused = Run("click pauseButton");
		Assert.Equal("Box: InGameMenuBackground\nButton: ResumeButton\nButton: JobSelectionButton\nButton: RestrartButton\nButton: OptionsButton", paused);
		// Pausing stops time and disables the input handler, so tilting does nothing.
		Assert.True(Game.IsPaused() && Time.timeScale == 0 && !Scenes.Job.inputHandler.gameObject.activeSelf);
		// Calling the pause handler again while already paused leaves the pause menu and the pause
		// unchanged instead of toggling them.
		Scenes.Gui.OnPauseButton();
		Assert.Equal(paused, Run("wait 0.1"));
		Assert.True(Game.IsPaused() && Time.timeScale == 0);

		Assert.Contains("Button: CaliberateButton", Run("click OptionsButton"));
		Assert.Equal(paused, Run("click BackButton"));
		Assert.Contains("Button: pauseButton", Run("click ResumeButton"));
		Assert.True(!Game.IsPaused() && Time.timeScale == 1 && Scenes.Job.inputHandler.gameObject.activeSelf);
		// The foreman's message button reopens his history and pauses the game; Back resumes it.
		Assert.Contains("Label: Howdy Greenhorn! The name's Chuck! Welcome", Run("click ChuksMessageButtons"));
		Assert.True(Game.IsPaused());
		Assert.Contains("Button: pauseButton", Run("click BackButton"));
		Assert.False(Game.IsPaused());

		Run("click pauseButton", "click RestrartButton", "wait 1.5");
		Assert.Equal(Scenes.FirstJob, Application.loadedLevel);
		// A restart reloads the same scene without setting the flag that makes the menu open on
		// the job list.
		Assert.False(Game.restarted);
		// After a restart the scene shows its restart state instead of its opening state.
		Assert.True(Scenes.Job.restartState.activeSelf && !Scenes.Job.startState.activeSelf);
		Assert.Contains("Button: pauseButton", Run("wait 1.5"));
		Assert.True(Scenes.Job.Collectables[0].gameObject.activeSelf);

		Run("click pauseButton", "click JobSelectionButton", "wait 0.5");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Contains("Button:  Job 1", string.Join("\n", Host.Drawn()));
		Assert.False(Game.restarted);
	}

	[Fact]
	public void LoadCheckpointAfterAFailurePutsBackThePoseClockProgressHealthAndTheNextFlagAndTheMachineDrivesOnToTheEnd()
	{
		Profile();
		Run("click Play", "click Level1", "click  Job 1", "wait 10");
		// Losing one point before the flag is reached means the checkpoint has to record the
		// reduced health, which is 1 here.
		Game.DeduceHealth(1);
		Transform flag1 = Scenes.Job.Collectables[0], flag2 = Scenes.Job.Collectables[1];
		Assert.Equal(0, Game.lastCheckPoint);
		DriveUntil(() => !flag1.gameObject.activeSelf);
		// The checkpoint is expected to store the machine's position 2 units higher than where it
		// stands when the flag is taken.
		Vector3 pose = Scenes.Excavator.position + new Vector3(0, 2, 0);
		Assert.Contains("Texture: CheckPoint", Run("wait 0.5"));
		Assert.Equal(1, Game.lastCheckPoint);
		Assert.Equal(1, Game.gui.progressBar.nCount);
		Assert.Equal(pose, Game.jobCheckPointData.position);
		Assert.Equal(1, Game.jobCheckPointData.lastHealth);
		string clock = Game.gui.TimeLable.content.text;
		// The checkpoint's minutes and seconds, each padded to two digits, give the same text the
		// HUD clock showed.
		Assert.Equal(clock, Game.jobCheckPointData.minutes.ToString("00") + ":" + Game.jobCheckPointData.seconds.ToString("00"));
		Transform crate = GameObject.Find("Crate").transform;
		Vector3 cratePlace = crate.position;
		// Moved 3 units so that loading the checkpoint can be seen to put it back.
		crate.position += new Vector3(3, 0, 0);

		DriveUntil(() => Game.gui.showJobFailedMenu);
		Assert.Equal("Box: InGameMenuBackground\nLabel: Job Failed\nButton: JobSelectionButton\nButton: RestrartButton\nButton: LoadCheckPoint", Run("wait 1"));
		// Loading the checkpoint shows the loading image and puts the clock back straight away.
		Assert.Contains("Texture: LoadingImageISO", Run("click LoadCheckPoint"));
		Assert.Equal(clock, Game.gui.TimeLable.content.text);
		string back = Run("wait 1");
		// Health comes back as Health3, one below full, which matches the point lost before the
		// checkpoint.
		Assert.Contains("Box: MenuBar\nBox: background\nTexture: Progress\nTexture: Health3\nLabel: 00:", back);
		Assert.Equal(1, Game.gui.progressBar.nCount);
		Assert.Equal(1, Game.gui.healthMeter.nCount);
		// The first flag stays collected, and only the next one is active.
		Assert.True(!flag1.gameObject.activeSelf && flag2.gameObject.activeSelf);
		Assert.False(Game.IsPaused());
		// The clock runs again after the load.
		Assert.NotEqual(back, Run("wait 2.5"));

		// Loaded 2 units up, the machine and the crate have come down to the ground, and it drives on to the second flag.
		Assert.True(Mathf.Abs(pose.y - 1.8f - Scenes.Excavator.position.y) < 0.01f);
		Assert.True(Vector3.Distance(cratePlace, crate.position) < 0.01f);
		// Turns, drives forward and stops to reach the second flag from the checkpoint pose.
		Assert.Contains("Label: Well done.", Run("tilt 0.6 0 -0.8", "wait 1.9", "tilt 0 0.6 -0.8", "wait 2.5", "tilt 0 0 -1", "wait 1"));
		Assert.Contains("Label: Job Completed", Run("wait 3"));
	}

	[Fact]
	public void FreePlayJobsLeaveForTheFreePlayListAndTheTutorialSkipsToLevelSelect()
	{
		Profile();
		// The scene at FirstJob + 6 is a free-play job, whose pause menu offers the free-play list
		// in place of the job list.
		Load(Scenes.FirstJob + 6);
		string paused = Run("wait 6", "click pauseButton");
		Assert.Contains("Button: FreePlaySelectionButton", paused);
		Assert.DoesNotContain("JobSelectionButton", paused);
		Run("click FreePlaySelectionButton", "wait 0.5");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Contains("Button: Bonus1", string.Join("\n", Host.Drawn()));

		Load(Scenes.Tutorial);
		Assert.Contains("Button: skipButton", Run("wait 6"));
		// The tutorial registers itself as job id 12.
		Assert.Equal(12, Game.curJobId);
		Run("click skipButton", "wait 0.5");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Contains("Button: Tutorial", string.Join("\n", Host.Drawn()));
	}

	[Fact]
	public void ProgressStepsAddUpBeforeTheBarCatchesUpNeverGoBelowZeroAndSwitchingTheHudOffPauses()
	{
		Profile();
		Load(Scenes.FirstJob);
		Run("wait 6");
		ProgressBar bar = Game.gui.progressBar;
		// One step is the bar's inner width divided by its number of increments; a 220-wide bar
		// with a margin of 10 and 10 increments would give (220 − 20) / 10 = 20.
		float step = (bar.background.rect.width - 2 * bar.xMargin) / bar.numberOfIncrements;
		bar.IncrementProgressBar();
		Run("wait 0.1");
		// A second step requested 0.1 seconds after the first, while the bar is still moving,
		// still ends at two steps: the steps add up rather than the second one replacing the
		// first.
		bar.IncrementProgressBar();
		Run("wait 1.5");
		Assert.Equal(2 * step, bar.bar.rect.width, 3);
		bar.DecrementProgressBar();
		bar.DecrementProgressBar();
		// Three steps down from two stop at zero width instead of going negative.
		bar.DecrementProgressBar();
		Run("wait 1.5");
		Assert.Equal(0, bar.bar.rect.width, 3);

		// Switching off the HUD's object on its own counts as a pause.
		Game.gui.gameObject.SetActive(false);
		Assert.True(Game.IsPaused());
	}

	[Fact]
	public void AFlagThatAnimatesRisesAndSparksBeforeItGoesAndOneWithATextureSlidesItAcross()
	{
		Profile();
		Load(Scenes.FirstJob);
		CollectableObject first = Scenes.Job.Collectables[0].GetComponent<CollectableObject>(), second = Scenes.Job.Collectables[1].GetComponent<CollectableObject>();
		first.animateCollected = true;
		first.CollectionParticles = new GameObject("Sparks").transform;
		second.animateTexture = true;
		second.texture = new Texture2D { name = "FlagBanner" };
		second.TextureSpeed = 2000;
		Run("wait 6");
		Vector3 start = first.transform.position;
		// Putting the machine on the flag collects it without any driving.
		Scenes.Excavator.position = start;
		Run("wait 0.3");
		// At 0.3 seconds the flag is rising but has not yet sparked.
		Assert.True(first.gameObject.activeSelf && first.transform.position != start && GameObject.Find("Sparks(Clone)") == null);
		Run("wait 0.5");
		// By 0.8 seconds the sparks have been spawned as a clone, and the flag is still there.
		Assert.True(first.gameObject.activeSelf && GameObject.Find("Sparks(Clone)") != null);
		Run("wait 1");
		// By 1.8 seconds the flag has gone and the spark clone has been removed.
		Assert.True(!first.gameObject.activeSelf && GameObject.Find("Sparks(Clone)") == null);

		Scenes.Excavator.position = second.transform.position;
		// A flag with a texture draws it across the screen at the speed set above, then
		// disappears.
		Assert.Contains("Texture: FlagBanner", Run("wait 0.1"));
		Run("wait 2");
		Assert.False(second.gameObject.activeSelf);
	}
}
