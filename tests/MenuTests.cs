/*
 * Checks how the menu scene's windows lead into one another and what they save. Most tests start
 * the host, make profiles with the base Profile, click through windows by the names of their
 * buttons, and read the drawn output that Run returns. Find looks up a window component in the
 * loaded scene so that its audio sources or methods can be reached directly. Several tests stop
 * and restart the host to show that the profiles and options come back from PlayerPrefs, and some
 * set GameStateManager flags before loading the menu to choose the window it opens on.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu windows as the menu scene joins them: main menu, level and job lists, achievements,
/// options and tilt calibration, on profiles made in the profile panel.
/// </summary>
public class MenuTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }


	/// <summary>
	/// Returns the first loaded object of type T that Unity finds, or null when there is none.
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}


	[Fact]
	public void MenusLeadFromPlayToAJobWhoseSceneLoadsAfterTheMusicFades()
	{
		host.Start();
		// With no profile yet, Play leads to the profile panel instead of the level list.
		Assert.Contains("Button: CreateNew", Run("click Play"));
		// Marks achievement index 3 as earned before the list is opened, so it is the only one
		// drawn active.
		Profile("Ann").SaveOnAchievementEarned(3);
		string list = Run("click AchievementsButton");
		// One label per achievement, 22 in all, which matches the "0/22" on the payout sheet.
		Assert.Equal(22, Count(list, "Label: "));
		Assert.Equal(1, Count(list, "Texture: ActiveAchievement"));
		Assert.Contains("Texture: ActiveAchievement\nLabel: Serpentine Navigator", list);
		Assert.Contains("Welcome Ann", Run("click BackButton"));

		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is redirected so that the OpenURL calls can be read, and the finally
		// block puts the console back even if a click throws.
		Console.SetOut(log);
		try { Run("click FacebookButton", "click TwitterButton"); }
		finally { Console.SetOut(console); }
		Assert.Contains("OpenURL http://www.facebook.com/", log.ToString());
		Assert.Contains("OpenURL http://www.twitter.com/", log.ToString());

		// Raised to full volume so that, 1.5 seconds into the job's launch, the fading music is
		// part of the way down, between 0.3 and 0.7.
		Game.profileManager.GetCurrentProfile().options.musicVolume = 1000;
		AudioSource music = Find<MainWindow>().backgroundAudioSource;
		Assert.Equal(6, Count(Run("click Play", "click Level1"), "Button:  Job "));
		Assert.Contains("Texture: LoadingImageISO", Run("click  Job 1", "wait 1.5"));
		Assert.InRange(music.volume, 0.3f, 0.7f);
		// The job's scene is not loaded until the fade has had time to finish.
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Run("wait 2");
		Assert.Equal(Scenes.FirstJob, Application.loadedLevel);
	}

	[Fact]
	public void OptionsSetControlsAndVolumesLiveAndBackSavesThemIntoTheProfile()
	{
		host.Start();
		Profile("Ann");
		Run("click Options");
		string options = Run("click SAE", "click CheckBoxAdvanceControls");
		// The toggles take effect as they are clicked, before Back is pressed.
		Assert.Contains("Toggle [x] SAE\nToggle [ ] ISO\nToggle [x] CheckBoxAdvanceControls", options);
		Assert.Contains("Toggle [ ] SAE\nToggle [x] ISO", Run("click ISO"));
		Run("click SAE");
		AudioSource music = Find<OptionsWindow>().backGroundAudioSource;
		Assert.Contains("VerticalSlider: 0\nVerticalSlider: 0\nVerticalSlider: 500", Run("click 0"));
		Run("click 0");
		// A slider value of 500 gives a volume of 0.5, so volume is the slider value divided by
		// 1000; the drag below sets 250, which gives 0.25.
		Assert.Equal(0.5f, music.volume);
		Run("click 0");
		Assert.Equal(0.5f, Game.audio.volume);
		// Unity sends OnGUI again for the repaint in the frame of a drag; the change still counts.
		Run("mouse 500 394.5 press");
		// Called directly to stand in for the second OnGUI call of that frame.
		Find<OptionsWindow>().OnGUI();
		Run("wait 0.1");
		Assert.Equal(0.25f, music.volume);

		Assert.Contains("Texture: HelpImageISO", Run("click HelpButton", "click HelpImageNextButon"));
		Assert.Contains("Texture: HelpImageSAE", Run("click HelpImageISOBackButon"));
		Assert.Contains("Texture: CreditsImage", Run("click HelpImageBackButon", "click CreditButton"));
		Assert.Contains("Button: CaliberateButton", Run("click CreditImageBackButon"));

		// Back is what writes the options into the profile's keys, which are read straight after
		// it.
		Assert.Contains("Welcome Ann", Run("click BackButton"));
		Assert.Equal((int)OptionsData.ControlType.SAE, PlayerPrefs.GetInt("AnnODCT"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnnODAC"));
		Assert.Equal(500f, PlayerPrefs.GetFloat("AnnODSV"));
		Assert.Equal(250f, PlayerPrefs.GetFloat("AnnODMV"));
		Assert.Equal(500f, PlayerPrefs.GetFloat("AnnODEV"));
	}

	[Fact]
	public void CalibrationPresetsAndTheHoldStillScreenSetTheTiltReference()
	{
		host.Start();
		Profile("Ann");
		Run("click Options", "click CaliberateButton");
		Assert.Contains("Button: CaliberateButton", Run("click CalibrationLaidBackButton"));
		// The laid-back preset stores a fixed reference tilt.
		Assert.Equal(new Vector3(0, -0.9f, 0.4f), Game.Acceleration);
		Input.acceleration = new Vector3(0, -0.9f, 0.4f);
		// Sets the filter's kernel width to the update interval so that the reading below is
		// checked against the raw input.
		Game.LowPassKernelWidthInSeconds = Game.AccelerometerUpdateInterval;
		// Holding the device at the reference tilt reads as flat, straight down.
		Assert.True(Game.FixAcceleration() == new Vector3(0, 0, -1));

		Run("click CaliberateButton", "click CalibrationCustomButton");
		Light light = Find<Callibrate>().obj.light;
		Run("tilt 0.6 -0.2 -0.7", "wait 0.5");
		// After half a second of holding steady, the light turns green.
		Assert.Equal(Color.green, light.color);
		Run("tilt 0 -0.6 -0.8", "wait 0.14");
		// Moving to another tilt turns it white within 0.14 seconds, and holding the first tilt
		// again turns it green.
		Assert.Equal(Color.white, light.color);
		Run("tilt 0.6 -0.2 -0.7", "wait 0.5");
		Assert.Equal(Color.green, light.color);
		Assert.Contains("Button: CaliberateButton", Run("click Done"));
		// Done stores the tilt that was held, normalized, and builds a matrix that maps it to
		// straight down.
		Assert.True((Game.Acceleration - new Vector3(0.6f, -0.2f, -0.7f).normalized).magnitude < 0.05f);
		Assert.True(Game.calibrationMatrix.MultiplyVector(Game.Acceleration.normalized) == new Vector3(0, 0, -1));
		Assert.Contains("Welcome Ann", Run("click CaliberateButton", "click CalibrationBackButon", "click BackButton"));
	}

	[Fact]
	public void AJobOpensOnceTheOneBeforeWasCompletedAndABonusJobWhileItsLockedFlagIsZero()
	{
		host.Start();
		Profile("Ann");
		ProfileData bob = Profile("Bob");
		// Bob has job 0 completed, 5000 extra XP and bonus job 6 with its locked flag cleared,
		// which is what opens job 2 and Bonus1 for him.
		bob.jobData[0].CompletedOnce = 1;
		bob.totalXP += 5000;
		bob.jobData[6].locked = 0;
		bob.Save();

		Run("click SetProfile", "click Ann", "click SelectProfile", "click Play", "click Level1");
		// Ann has nothing completed, so job 2 shows the locked window and the menu scene stays
		// loaded.
		Assert.Contains("Button: JobLockedBackButton", Run("click  Job 2", "wait 4"));
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Contains("Button:  Job 6", Run("click JobLockedBackButton"));
		Assert.Contains("Box: Level is Locked", Run("click BackButton", "click Bonus", "click Bonus1", "wait 4"));
		Assert.Equal(Scenes.Menu, Application.loadedLevel);

		Run("click UnderConstructionBackButton", "click BackButton", "click BackButton");
		Run("click SetProfile", "click Bob", "click SelectProfile", "click Play", "click Bonus");
		// Bonus2's locked flag was not cleared for Bob.
		Assert.Contains("Box: Level is Locked", Run("click Bonus2"));
		Run("click UnderConstructionBackButton", "click Bonus1", "wait 4");
		Assert.Equal(Scenes.FirstJob + 6, Application.loadedLevel);

		// The restart opens on Bob, the profile selected last, whose job 2 loads.
		host.Start();
		Run("click Play", "click Level1", "click  Job 2", "wait 4");
		Assert.Equal(Scenes.FirstJob + 1, Application.loadedLevel);
	}

	[Fact]
	public void OptionsComeBackFromEachProfileAfterARestart()
	{
		host.Start();
		Profile("Ann");
		Run("click Options", "click SAE", "click CheckBoxAdvanceControls", "click 0", "click BackButton");
		Profile("Bob");
		// A new profile starts on ISO with advanced controls off, so Ann's settings are not shared
		// with it.
		Assert.Contains("Toggle [ ] SAE\nToggle [x] ISO\nToggle [ ] CheckBoxAdvanceControls", Run("click Options"));
		Run("click BackButton");

		host.Quit();
		// After the restart the last selected profile, Bob, comes back, and Ann's options are
		// reloaded from her saved keys.
		host.Start();
		Assert.Contains("Welcome Bob", string.Join("\n", Host.Drawn()));
		Run("click SetProfile", "click Ann", "click SelectProfile");
		string options = Run("click Options");
		Assert.Contains("Toggle [x] SAE\nToggle [ ] ISO\nToggle [x] CheckBoxAdvanceControls", options);
		Assert.Contains("VerticalSlider: 0\nVerticalSlider: 0\nVerticalSlider: 500", options);
	}

	[Fact]
	public void OptionsOpenedInAJobGoBackToItsPauseMenu()
	{
		host.Start();
		Profile("Ann");
		// An inactive in-game GUI is built with its options flag set, standing in for a job that
		// opened the options from its pause menu.
		GameObject job = new GameObject("InGameGUI");
		job.SetActive(false);
		InGameGUI gui = job.AddComponent<InGameGUI>();
		gui.optionWindow = Find<MainWindow>().optionsWindow;
		gui.options = true;
		Game.gui = gui;
		Run("click Options");
		// Back returns to the job's pause state instead of the main menu, clears the flag, pauses
		// the game and hides the options window.
		Assert.DoesNotContain("Welcome Ann", Run("click BackButton"));
		Assert.False(gui.options);
		Assert.True(Game.IsPaused());
		Assert.False(gui.optionWindow.gameObject.activeSelf);
	}

	[Fact]
	public void EachRestartFlagOpensTheMenuOnItsWindowOnce()
	{
		host.Start();
		Profile("Ann");
		Game.restarted = true;
		Application.LoadLevel(Scenes.Menu);
		Assert.Contains("Button:  Job 1", Run("wait 0.1"));
		Game.LevelSelectRestarted = true;
		Application.LoadLevel(Scenes.Menu);
		Assert.Contains("Button: Level1", Run("wait 0.1"));
		Game.FreePlayRestarted = true;
		Application.LoadLevel(Scenes.Menu);
		Assert.Contains("Button: Bonus1", Run("wait 0.1"));
		// A load with no flag set opens on the main menu, so each flag takes effect only once.
		Application.LoadLevel(Scenes.Menu);
		Assert.Contains("Welcome Ann", Run("wait 0.1"));
	}

	[Fact]
	public void TutorialAndSandboxLoadTheirScenesAndASecondSandboxLaunchLoadsNothing()
	{
		host.Start();
		Profile("Ann");
		Run("click Play", "click Tutorial");
		Assert.Equal(Scenes.Tutorial, Application.loadedLevel);
		// Restarting the host gets back to the menu after the tutorial has loaded.
		host.Start();
		Run("click Play");
		LevelSelectWindow level = Find<LevelSelectWindow>();
		Run("click Sandbox");
		Assert.Equal(Scenes.Sandbox, Application.loadedLevel);
		// Runs one step of the launch coroutine while the sandbox is already loaded; the scene
		// that is loaded afterwards stays the sandbox.
		level.launchLevel(Scenes.Tutorial).MoveNext();
		host.Run(0.1f);
		Assert.Equal(Scenes.Sandbox, Application.loadedLevel);
	}

	[Fact]
	public void TheControlTypeSetInTheOptionsPicksTheLoadingImageOfTheWindowsAndTheJob()
	{
		host.Start();
		Profile("Ann");
		Run("click Options", "click SAE", "click BackButton", "click Play");
		// With SAE chosen, the sandbox's and the job's loading screens both use the SAE image.
		Assert.Contains("Texture: LoadingImageSAE", Run("click Sandbox"));
		Application.LoadLevel(Scenes.Menu);
		Run("wait 0.1", "click Play", "click Level1");
		Assert.Contains("Texture: LoadingImageSAE", Run("click  Job 1"));
		Assert.Contains("Texture: LoadingImageSAE", Run("wait 3"));
		Assert.Equal(Scenes.FirstJob, Application.loadedLevel);
	}

	[Fact]
	public void OnAPhoneWithNoTiltCalibrationAJobStartsOnTheCalibrationWindow()
	{
		host.Start();
		Profile();
		Application.platform = RuntimePlatform.Android;
		Assert.Contains("Button: CalibrationNormalButton", Run("click Play", "click Level1", "click  Job 1", "wait 3"));
		// The normal preset closes the window and stores its reference tilt.
		Assert.DoesNotContain("CalibrationNormalButton", Run("click CalibrationNormalButton"));
		Assert.Equal(new Vector3(0, -0.9f, -0.5f), Game.Acceleration);
		Application.LoadLevel(Scenes.FirstJob);
		// Once a calibration is stored, reloading the job does not show the window again.
		Assert.DoesNotContain("CalibrationNormalButton", Run("wait 3"));
	}
}
