// The stages of a job as a scene chains them, each stage (a JobState) switching on the next. Jobs 0
// to 5 open with their own foreman message; the tutorial (job 12) is a chain of steps, each a stage
// with its task handler, its foreman message and its hints. Whether the HUD takes clicks
// (InGameGUI.enableGUI, off while a foreman message runs) is not drawn, so the host says it.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The last tutorial's stages by name, for those who build on them.</summary>
	public static readonly Dictionary<string, JobState> TutorialStages = new Dictionary<string, JobState>();
	/// <summary>The opening message of jobs 0 to 5, in the table's order.</summary>
	static readonly int[] Openings = { 0, 11, 21, 27, 31, 37 };

	static void BuildStages()
	{
		Say(Gui.gameObject, () => Gui.enableGUI ? "HUD on" : "HUD off");
		if (Job.jobId >= Openings.Length) return;
		ChuksMessageScript.ChuksMessage opening = Job.startState.GetComponent<JobState>().EnableOnStart[0].GetComponent<ChuksMessageScript>().ChuksMessages[0];
		opening.chuksMessageIndex = Openings[Job.jobId];
		opening.innerPause = 0.5f;
	}

	/// <summary>
	/// Drive forward, the boom down and up with the right stick, switch the camera, lock and unlock
	/// the tracks, then the arm goes to its digging pose and the foreman reports success.
	/// </summary>
	static void BuildTutorial()
	{
		BuildStages();
		TutorialStages.Clear();
		SwitchCamera cameras = Job.switchCamera;
		ExcavatorDriver driver = Excavator.GetComponent<ExcavatorDriver>();
		// The digging pose curls the bucket past -63.
		driver.Bucket.rotateObjHost.minLimit = -90;

		ChukEndJobMessage end = Chuck<ChukEndJobMessage>("EndMessage", 75);
		end.jobSuccess = true;
		JobState dig = Stage("DigStage", end.gameObject);
		dig.gameObject.AddComponent<ResetExcvOnDigging>();
		// The machine stays put while the arm digs: the hold toggle is pressed and stays on.
		dig.TrackLocked_Nonclickable = true;
		AutoDestroyParticleSystem dust = Part(dig.transform, "Dust", Vector3.zero, typeof(ParticleSystem), typeof(AutoDestroyParticleSystem)).GetComponent<AutoDestroyParticleSystem>();
		dust.waitingTime = 2;
		dust.destroy = true;

		JobState unlock = Stage("UnlockStage", Chuck<ChuksMessageScript>("UnlockMessage", 49, 68).gameObject);
		TrackTasksHandler unlocking = unlock.gameObject.AddComponent<TrackTasksHandler>();
		unlocking.isTrackUnLockState = true;
		unlocking.EnableBeforeExit = new[] { Break("TrackDone", 1, dig) };
		JobState trackLock = Stage("LockStage", Chuck<ChuksMessageScript>("LockMessage", 48).gameObject);
		TrackTasksHandler locking = trackLock.gameObject.AddComponent<TrackTasksHandler>();
		locking.isTrackLockState = true;
		locking.EnableBeforeExit = new[] { unlock.gameObject };
		FlashMaterial ring = trackLock.gameObject.AddComponent<FlashMaterial>();
		ring.FlashingObject = Part(trackLock.transform, "LockRing", Vector3.zero, typeof(MeshRenderer));
		ring.FlashingObject.renderer.sharedMaterial = new Material { name = "LockRing" };
		ring.FlashColor = Color.yellow;
		ring.speed = 2;
		ring.disableRendererOnExit = false;

		JobState camera = Stage("CameraStage", Chuck<ChuksMessageScript>("CameraMessage", 44).gameObject);
		CameraTasksHandler switching = camera.gameObject.AddComponent<CameraTasksHandler>();
		switching.isSwitchCamState = true;
		switching.camHandler = cameras.InnerCamera.GetComponent<GestureBasedCameraHandler>();
		switching.EnableBeforeExit = new[] { trackLock.gameObject };

		// ISO: the right stick pushed up brings the boom down to 40, pulled down brings it up to -10
		// (Driver's Ed); SAE: the same stick moves the stick out and in.
		JobState boomUp = Joystick("BoomUpStage", JoystickTaskHandler.CheckMovement.RightJoy_Down, 60, 62, Break("DriversEd", 22, camera));
		JoystickDownControl down = boomUp.gameObject.AddComponent<JoystickDownControl>();
		down.LeftJoyPadDownIndicator = Indicator(boomUp.transform, "LeftPadDown", Job.inputHandler.LeftJoyStickRect);
		down.RightJoyPadDownIndicator = Indicator(boomUp.transform, "RightPadDown", Job.inputHandler.RightJoyStickRect);
		JobState boomDown = Joystick("BoomDownStage", JoystickTaskHandler.CheckMovement.RightJoy_Up, 58, 64, boomUp.gameObject);
		boomDown.gameObject.AddComponent<JoyStickBuckControl>();
		boomDown.gameObject.AddComponent<ShowJoySticks>();
		// Idle 15 s: the foreman nudges, then the machine and the camera go back and the step's message comes again.
		ResetTask watchdog = boomDown.gameObject.AddComponent<ResetTask>();
		watchdog.ChuksMovementMessage = Chuck<ChuksMessageScript>("SleepingMessage", 69).gameObject;
		watchdog.switchCamera = cameras;
		watchdog.ConstantOuterCamTarget = cameras.ResetFollowCam;
		watchdog.enableMessagOnReset = boomDown.EnableOnStart[0].GetComponent<ChuksMessageScript>();

		// Driving: 1.5 s forward; idle for 5 s brings a tilt arrow for 3 s; markers ahead show the way.
		JobState drive = Stage("DriveStage");
		DrivingTasksHandler forward = drive.gameObject.AddComponent<DrivingTasksHandler>();
		forward.isForwardAccelState = true;
		forward.EnableBeforeExit = new[] { Break("DrivingDone", 3, boomDown) };
		TimeCheckForMovement idle = Part(drive.transform, "IdleCheck", Vector3.zero, typeof(TimeCheckForMovement)).GetComponent<TimeCheckForMovement>();
		idle.timeforChecking = 5;
		idle.checkForMovement = true;
		DrawGUIs arrow = Part(drive.transform, "TiltHint", Vector3.zero, typeof(DrawGUIs), typeof(AutoDisable)).GetComponent<DrawGUIs>();
		Fill(arrow);
		arrow.isAccelerometerIndication = true;
		arrow.ArrowPointRect = new Rect(462, 200, 100, 100);
		arrow.GetComponent<AutoDisable>().numberOfTimes = 1;
		arrow.GetComponent<AutoDisable>().time = 3;
		arrow.gameObject.SetActive(false);
		idle.EnableOnMovementCheck = new[] { arrow.gameObject };
		Transform markers = Part(drive.transform, "RoadMarkers", new Vector3(-6, 0, 0), typeof(SetActiveChildren), typeof(FlashFlag));
		markers.GetComponent<SetActiveChildren>().disbaledGameObject = true;
		FlashFlag flags = markers.GetComponent<FlashFlag>();
		flags.objs = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			flags.objs[i] = Part(markers, "Marker" + i, new Vector3(-4 * i, 0, 0), typeof(MeshRenderer));
			flags.objs[i].renderer.sharedMaterial = new Material { name = "Marker" + i };
			flags.objs[i].gameObject.SetActive(false);
		}
		flags.animate = true;
		flags.smallScale = 0.5f;
		flags.FlashColor = Color.yellow;
		Part(markers, "Arrow", new Vector3(0, 3, 0), typeof(ArrowAnimation)).GetComponent<ArrowAnimation>().Speed = 1;

		// The start: pictures of how to hold the device, the foreman's welcome (the machine paused)
		// and the first task; the music fades and the tutorial's own starts.
		ChuksMessageScript intro = Chuck<ChuksMessageScript>("IntroMessage", 0, 50);
		intro.ChuksMessages[0].pauseMovement = true;
		intro.ChuksMessages[1].EnableOnEnd = new[] { drive.gameObject };
		MultiTextureAnimation pictures = Add<MultiTextureAnimation>("HoldTheDevice", false);
		pictures.textures = new[] { Picture("HoldFlat"), Picture("TiltForward") };
		JobState start = Stage("TutorialStart", intro.gameObject, pictures.gameObject);
		start.showLoading = true;
		start.startDelay = 1;
		start.stopMusic = true;
		start.backGroundAudioSource = Job.backgroundMusic.GetComponent<AudioSource>();
		start.backGroundAudioClip = new AudioClip { name = "TutorialMusic" };
		Job.startState = Job.restartState = start.gameObject;
	}

	/// <summary>A stage, off until the one before switches it on, that keeps the menu bar and switches these on.</summary>
	static JobState Stage(string name, params GameObject[] enable)
	{
		JobState stage = new GameObject(name).AddComponent<JobState>();
		stage.showMenu = true;
		stage.EnableOnStart = enable;
		stage.gameObject.SetActive(false);
		return TutorialStages[name] = stage;
	}

	/// <summary>A stage that shows a banner from ShowTaskText's table and ends itself after 2.5 s, starting the next.</summary>
	static GameObject Break(string name, int text, JobState next)
	{
		ShowTaskText banner = Add<ShowTaskText>(name + "Banner", false);
		banner.TextIndex = text;
		banner.color = Color.white;
		banner.backGround.rect = new Rect(312, 300, 400, 60);
		JobState stage = Stage(name, banner.gameObject);
		stage.selfDestroy = true;
		stage.DestoryTime = 2.5f;
		stage.EnableBeforeExit = new[] { next.gameObject };
		return stage.gameObject;
	}

	/// <summary>A foreman message object, off, typing these entries of the table in turn.</summary>
	static T Chuck<T>(string name, params int[] indices) where T : ChuksMessageScript
	{
		T chuck = Add<T>(name, false);
		chuck.showMenuOnStart = chuck.ShowMenuOnEnd = true;
		chuck.ChuksMessages = new ChuksMessageScript.ChuksMessage[indices.Length];
		for (int i = 0; i < indices.Length; i++)
		{
			chuck.ChuksMessages[i] = Message(indices[i]);
			chuck.ChuksMessages[i].innerPause = 0.5f;
		}
		return chuck;
	}

	/// <summary>A joystick step with the arm's controls locked to the task, its message in the player's control type.</summary>
	static JobState Joystick(string name, JoystickTaskHandler.CheckMovement movement, int iso, int sae, GameObject next)
	{
		ChuksMessageForJoyStick chuck = Chuck<ChuksMessageForJoyStick>(name + "Message", iso);
		chuck.ISOMessageIndex = iso;
		chuck.SAEMessageIndex = sae;
		JobState stage = Stage(name, chuck.gameObject);
		stage.JoyStickControlsLocked = true;
		JoystickTaskHandler task = stage.gameObject.AddComponent<JoystickTaskHandler>();
		task.checkMovement = movement;
		task.EnableBeforeExit = new[] { next };
		return stage;
	}

	/// <summary>A flashing image over a joypad, off until its step's control script shows it.</summary>
	static GameObject Indicator(Transform stage, string name, Rect pad)
	{
		HighlightGUIObject flash = Part(stage, name, Vector3.zero, typeof(HighlightGUIObject)).GetComponent<HighlightGUIObject>();
		Fill(flash);
		flash.highlightTexture.type = GUIItemData.Type.Image;
		flash.highlightTexture.Image = new Texture2D { name = name };
		flash.highlightTexture.rect = pad;
		flash.highlightColor = Color.yellow;
		flash.Speed = 2;
		flash.isContinuousFlash = true;
		flash.gameObject.SetActive(false);
		return flash.gameObject;
	}

	static MultiTextureAnimation.TextureData Picture(string name)
	{
		return new MultiTextureAnimation.TextureData { texture = new Texture2D { name = name }, secondsToDisplay = 1 };
	}
}
