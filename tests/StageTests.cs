/*
 * Loads the tutorial and the first job's levels and follows their chains of JobState stages. It
 * checks the foreman's messages, the HUD they hold off, and the PlayerPrefs each stage saves. Load
 * boots a profile, starts the level loading and steps frames until it is in. Until holds a tilt or
 * touch on Android until a condition holds, then lays the device flat and releases any touch. Said
 * picks the foreman's line out of the last frame's drawn entries, and Stage finds a stage by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A job as a chain of stages: the foreman's messages that open it and hold the HUD off, and the
/// tutorial's steps, each switching on the next when its task is done.
/// </summary>
public class StageTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }
	/// <summary>
	/// The name must exist in Scenes.TutorialStages.
	/// </summary>
	static JobState Stage(string name) { return Scenes.TutorialStages[name]; }

	/// <summary>
	/// Hides the base Profile so the host is always started first.
	/// </summary>
	ProfileData Profile()
	{
		host.Start();
		return base.Profile();
	}

	/// <summary>Loads a level as the menu does and runs until it is in; what it drew then.</summary>
	string Load(int level)
	{
		Profile();
		Application.LoadLevelAsync(level);
		// Because && binds tighter than ||, this runs at least 5 frames and at most 10. Frames 5
		// to 9 run only while the level is not yet in.
		for (int i = 0; i < 10 && Application.loadedLevel != level || i < 5; i++) host.Frame();
		return string.Join("\n", Host.Drawn());
	}

	/// <summary>Runs frames on a device until the condition holds, holding the tilt or the touch given.</summary>
	void Until(Func<bool> done, string command = "wait 0")
	{
		Application.platform = RuntimePlatform.Android;
		Run(command);
		for (int i = 0; i < 1000 && !done(); i++) host.Frame();
		Input.acceleration = new Vector3(0, 0, -1);
		// Releasing stops a held touch from carrying into the next step.
		if (command.StartsWith("touch")) Run("release");
	}

	/// <summary>The foreman's line as drawn in the last frame, or null.</summary>
	static string Said()
	{
		List<string> drawn = Host.Drawn();
		int i = drawn.IndexOf("Texture: Chuck");
		// The line is the Label right after "Texture: Chuck", minus the 7 characters of "Label: ".
		// The result is null if there is no such entry or the next entry is not a Label.
		return i >= 0 && i + 1 < drawn.Count && drawn[i + 1].StartsWith("Label: ") ? drawn[i + 1].Substring(7) : null;
	}

	[Fact]
	public void TheTutorialStartsPausedBehindTheLoadingImageAndEachStageSwitchesOnTheNext()
	{
		Assert.Contains("Texture: LoadingImageISO", Load(Scenes.Tutorial));
		Assert.True(Game.IsPaused());
		string bar = Run("wait 1.5");
		Assert.DoesNotContain("LoadingImage", bar);
		Assert.Contains("Box: MenuBar", bar);
		GameObject drive = Stage("DriveStage").gameObject;
		Run("wait 4");
		Assert.True(drive.activeSelf && !Game.IsPaused());
		AudioSource music = Scenes.Job.backgroundMusic.GetComponent<AudioSource>();
		Assert.Equal("TutorialMusic", music.clip.name);
		// Music volume is the profile's musicVolume divided by 1000.
		Assert.Equal(Game.profileManager.GetCurrentProfile().options.musicVolume / 1000f, music.volume);

		// Driving ends DriveStage. DrivingDone then shows for about 2.1 seconds before
		// BoomDownStage starts with the joystick locked.
		Until(() => !drive.activeSelf, "tilt 0 0.6 -0.8");
		Assert.Contains("Box: Accelerometer Controls Complete!", Run("wait 0.5"));
		Assert.True(Stage("DrivingDone").gameObject.activeSelf);
		Run("wait 2.1");
		Assert.False(Stage("DrivingDone").gameObject.activeSelf);
		Assert.True(Stage("BoomDownStage").gameObject.activeSelf && Game.jobSpecificData.LockJoyStickControls);
		Assert.Contains("Label: Push forward on the joystick to bring the Boom down", Run("wait 1.5"));
	}

	[Fact]
	public void ThePicturesOfHowToHoldTheDeviceGoOnAfterBeingSwitchedOffAndOnAgain()
	{
		Load(Scenes.Tutorial);
		GameObject pictures = Stage("TutorialStart").EnableOnStart[1];
		Until(() => pictures.activeSelf);
		Assert.Contains("Texture: HoldFlat", Run("wait 0.5"));
		// Switching the pictures off and on must not stop them: 1.2 seconds later the next
		// picture, TiltForward, is drawn.
		pictures.SetActive(false);
		pictures.SetActive(true);
		Assert.Contains("Texture: TiltForward", Run("wait 1.2"));
	}

	[Fact]
	public void TheOpeningMessageGrowsAChangeAtATimeThenSwitchesOnTheFlagAndItselfOffAndStaysInTheHistory()
	{
		Load(Scenes.FirstJob);
		GameObject message = Scenes.Job.startState.GetComponent<JobState>().EnableOnStart[0];
		GameObject flag = Scenes.Job.Collectables[0].gameObject;
		Run("wait 0.5");
		string early = Said();
		Run("wait 0.5");
		// The later line starts with the earlier one and is longer, so the text grows from its
		// start.
		Assert.True(Said().Length > early.Length && Said().StartsWith(early) && early.StartsWith("Howdy"));
		Assert.True(message.activeSelf && !flag.activeSelf);
		Run("wait 3");
		Assert.True(!message.activeSelf && flag.activeSelf && Game.gui.showMenuBar);
		Assert.Null(Said());
		// The history keeps the whole opening line after the message has switched itself off.
		Assert.Contains("Label: Howdy Greenhorn! The name's Chuck! Welcome to your first day on the job.", Run("click ChuksMessageButtons"));
	}

	[Fact]
	public void MarkupHoldsAtPauseMarksStartsAPageAtABraceAndStaysOutOfTheHistoryWhichShowsEveryEntryWhole()
	{
		Load(Scenes.FirstJob + 3);
		List<string> lines = new List<string>();
		List<int> frames = new List<int>();
		// Counts each run of frames in which the foreman shows the same line.
		for (int i = 0; i < 500; i++)
		{
			host.Frame();
			string said = Said();
			if (said == null) continue;
			if (lines.Count > 0 && lines[lines.Count - 1] == said) frames[frames.Count - 1]++;
			else { lines.Add(said); frames.Add(1); }
		}
		int held = lines.IndexOf("Alright tenderfoot, this job is a horse of a different color.");
		// The pause mark holds this line for 75 to 85 frames. The next line is a fresh page that
		// starts from its first letter, "S".
		Assert.InRange(frames[held], 75, 85);
		Assert.Equal("S", lines[held + 1]);
		Assert.Equal("Scoop dirt from here and fill in this ditch.", lines[lines.Count - 1]);

		ChucksWindow history = Game.gui.chucksWindow;
		for (int i = 0; i < 8; i++) history.GetMessage(21);
		// Eight entries make 8 × 50 + 40 + 10 = 450.
		Assert.Equal(8 * 50 + 40 + 10, history.viewRect.height);
		string shown = Run("click ChuksMessageButtons");
		Assert.Contains("Label: Ok whippersnapper let's see if you can make this metal dance. \nCollect the dark matter.", shown);
		// The history shows both pages of this entry joined, without the pause mark or the page
		// break.
		Assert.EndsWith("Label: Alright tenderfoot, this job is a horse of a different color.Scoop dirt from here and fill in this ditch.", shown);
	}

	[Fact]
	public void TheHudTakesNoClicksWhileAnyForemanMessageRunsAndComesBackAfterTheLast()
	{
		Load(Scenes.Tutorial);
		Assert.False(Game.gui.enableGUI);
		GameObject nudge = Stage("BoomDownStage").GetComponent<ResetTask>().ChuksMovementMessage;
		nudge.SetActive(true);
		// The nudge adds to the opening message already running, so two messages count.
		Assert.Equal(2, ChuksMessageScript.count);
		Run("wait 2.5");
		Assert.False(nudge.activeSelf);
		Assert.Equal(1, ChuksMessageScript.count);
		Assert.False(Game.gui.enableGUI);
		Run("wait 3");
		Assert.Equal(0, ChuksMessageScript.count);
		// The HUD comes back only when the last message ends.
		Assert.True(Game.gui.enableGUI);
	}

	[Fact]
	public void TheRightStickTakesTheBoomDownThenUpEarningDriversEdOnceAndInSaeMovesTheStickOut()
	{
		Load(Scenes.Tutorial);
		Run("wait 6");
		Until(() => Stage("BoomDownStage").gameObject.activeSelf, "tilt 0 0.6 -0.8");
		RotateObjects boom = Game.driver.Boom.rotateObjHost;
		// Touching at 904, 248 brings the boom to at least 40 and switches on BoomUpStage.
		// Touching at 904, 88 takes it to -10 or below.
		Until(() => Stage("BoomUpStage").gameObject.activeSelf, "touch 904 248");
		Assert.True(boom.curAngle >= 40);
		Assert.Contains("Texture: RightPadDown", Run("wait 0.5"));
		Until(() => Stage("DriversEd").gameObject.activeSelf, "touch 904 88");
		Assert.True(boom.curAngle <= -10);
		Assert.Contains("Box: Driver's Ed\n+0XP", Run("wait 0.5"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnnAC12"));
		Assert.Equal(0, PlayerPrefs.GetInt("AnnXP"));
		PlayerPrefs.DeleteKey("AnnAC12");
		// With AC12 deleted, BoomUpStage turns itself off within 0.1 seconds and does not save the
		// achievement again.
		Stage("BoomUpStage").gameObject.SetActive(true);
		Run("wait 0.1");
		Assert.False(Stage("BoomUpStage").gameObject.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("AnnAC12"));

		// Under SAE the same forward touch moves the stick instead, to -30 or below.
		Game.profileManager.GetCurrentProfile().options.type = OptionsData.ControlType.SAE;
		Stage("BoomDownStage").gameObject.SetActive(true);
		Assert.Contains("Label: To push the stick out, move the joystick forward", Run("wait 1.5"));
		Until(() => Stage("BoomUpStage").gameObject.activeSelf, "touch 904 248");
		Assert.True(Game.driver.Stick.rotateObjHost.curAngle <= -30);
	}

	[Fact]
	public void IdleFifteenSecondsInAStepBringsTheNudgeAndPutsTheMachineAndCameraBackAlsoAfterTheStepStartsAgain()
	{
		Load(Scenes.Tutorial);
		Run("wait 6");
		JobState step = Stage("BoomDownStage");
		GameObject nudge = step.GetComponent<ResetTask>().ChuksMovementMessage;
		Transform follow = Scenes.Job.switchCamera.FollowCamTransform;
		// The second round checks that the nudge still works after the step starts again.
		for (int round = 0; round < 2; round++)
		{
			step.gameObject.SetActive(true);
			Scenes.Excavator.position = new Vector3(-5, 0, 0);
			Game.driver.Boom.rotateObjHost.curAngle = 20;
			follow.position += new Vector3(0, 5, 0);
			// The nudge has not appeared by 14.8 seconds and is drawn by 16.3.
			Run("wait 14.8");
			Assert.False(nudge.activeSelf);
			Assert.Contains("Label: It looks like you are sleeping. Try Again!", Run("wait 1.5"));
			Run("wait 2");
			// About two seconds after the nudge, the machine and the follow camera are back at
			// their reset points. Two seconds later the boom is back at 0.
			Assert.Equal(Scenes.Job.ResetExcavatorPosition, Scenes.Excavator.position);
			Assert.Equal(Scenes.Job.switchCamera.ResetFollowCam.position, follow.position);
			Run("wait 2");
			Assert.Equal(0, Game.driver.Boom.rotateObjHost.curAngle);
			Assert.True(step.EnableOnStart[0].activeSelf);
			step.gameObject.SetActive(false);
		}
	}

	[Fact]
	public void IdleInTheDrivingStepShowsTheTiltArrowForThreeSecondsWhileTheMarkersFlashInTurnKeepingTheirWidths()
	{
		Load(Scenes.Tutorial);
		Run("wait 6");
		Transform[] markers = Stage("DriveStage").GetComponentInChildren<FlashFlag>().objs;
		// Widened so the check at the end shows the flashing keeps each marker's own width.
		markers[0].localScale = new Vector3(2, 1, 1);
		// Waits up to 500 frames for the idle hint to appear.
		for (int i = 0; i < 500 && GameObject.Find("TiltHint") == null; i++) host.Frame();
		Assert.Contains("Texture: ArrowPointerTexture", Run("wait 0.1"));
		Run("wait 3");
		Assert.Null(GameObject.Find("TiltHint"));
		Assert.Equal(2, markers[0].localScale.x);
	}

	[Fact]
	public void TheLastStagePutsTheArmInDiggingPoseWithinTheBoomsRangeAndTheForemanReportsSuccess()
	{
		Load(Scenes.Tutorial);
		Run("wait 6");
		Stage("DigStage").gameObject.SetActive(true);
		Run("wait 4");
		RotateObjects boom = Game.driver.Boom.rotateObjHost;
		// The boom's range becomes -30 to 63, and the arm ends in its digging angles.
		Assert.True(boom.minLimit == -30 && boom.maxLimit == 63 && boom.curAngle < -20);
		Assert.True(Game.driver.Stick.rotateObjHost.curAngle < -25 && Game.driver.Bucket.rotateObjHost.curAngle < -63);
		Assert.Contains("Label: Job Completed", Run("wait 1"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnnJD12JCO"));
	}
}
