// The plain job level that every level the menu loads gets (build indices 4 to 14: jobs 0-8 at 4-12,
// the tutorial, job 12, at 13, the sandbox, job 13, at 14): the excavator with its arm joints, the
// input handler with two joypads, the HUD (InGameGUI) with its Timer, the camera rig, and a
// JobSpecifics whose start state shows a foreman message and then the first task: two flags to drive
// into, each a checkpoint, and past the first a zone that costs health.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The last job level built, for those who build on it.</summary>
	public static Transform Excavator;
	public static JobSpecifics Job;
	public static InGameGUI Gui;

	public static void BuildJobLevel()
	{
		// First, so its OnEnable pushes this job into GameStateManager before the others wake.
		Job = new GameObject("JobSpecifics").AddComponent<JobSpecifics>();
		Job.jobId = Application.loadedLevel == Tutorial ? 12 : Application.loadedLevel == Sandbox ? 13 : Application.loadedLevel - FirstJob;
		Job.numberOfIncrements = 2;
		Job.maxJobTimeInMinutes = 10;
		Job.backgroundMusic = new GameObject("Music", typeof(AudioSource));
		// Where job 2 (the third job) keeps its checkpoints.
		Job.AlternativeObjectTransform = new GameObject("AlternativeObject").transform;
		Job.skins = new GameStateManager.SkinInfo[2];
		foreach (ObjectSkinType skin in Enum.GetValues(typeof(ObjectSkinType)))
			Job.skins[(int)skin] = new GameStateManager.SkinInfo { mainSkin = new Material { name = skin + "Body" }, glass = new Material { name = skin + "Glass" }, wheels = new Material { name = skin + "Wheels" }, tracks = new Material { name = skin + "Tracks" } };
		Transform ground = new GameObject("Ground", typeof(BoxCollider)).transform;
		ground.position = new Vector3(0, -1, 0);
		ground.localScale = new Vector3(400, 2, 400);

		// The excavator drives along its local left (-x); it wears skin 0, which the skin scan looks for.
		Excavator = new GameObject("Excavator", typeof(Rigidbody), typeof(ExcavatorDriver), typeof(ExcavatorMovement)).transform;
		Excavator.gameObject.tag = "Excavator";
		BoxCollider body = Excavator.gameObject.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 1.2f, 0);
		body.size = new Vector3(4, 1.6f, 3);
		Part(Excavator, "Body", Vector3.zero, typeof(MeshRenderer)).renderer.sharedMaterial = Job.skins[0].mainSkin;
		Part(Excavator, "Smoke", new Vector3(1, 2, 0), typeof(ParticleSystem));
		ExcavatorMovement movement = Excavator.GetComponent<ExcavatorMovement>();
		Fill(movement);
		movement.MaxForwardTiltAngle = movement.MaxSidewaysTiltAngle = 30;
		movement.MaxPitch = 2;
		movement.Multiplier = 1;
		movement.MaxPedalAngle = 20;
		movement.LeftTracks = Part(Excavator, "LeftTracks", new Vector3(0, 0.3f, -1.2f), typeof(MeshRenderer), typeof(WheelCollider));
		movement.RightTracks = Part(Excavator, "RightTracks", new Vector3(0, 0.3f, 1.2f), typeof(MeshRenderer), typeof(WheelCollider));
		movement.LeftTracks.renderer.sharedMaterial = movement.RightTracks.renderer.sharedMaterial = Job.skins[0].tracks;
		movement.LeftLever = Part(Excavator, "LeftLever", new Vector3(0, 2, -0.3f));
		movement.RightLever = Part(Excavator, "RightLever", new Vector3(0, 2, 0.3f));
		// Each pivot's axis runs down from its partner, as the tracks turn about a vertical line.
		Transform[] pivots = new Transform[10];
		for (int i = 0; i < 10; i++) pivots[i] = Part(Excavator, "Pivot" + i, new Vector3(0, i % 2, (i / 2 - 2) * 1.5f));
		movement.RotationPivotFarLeft = pivots[0]; movement.RotationPivotFarLeft1 = pivots[1];
		movement.RotationPivotLeft = pivots[2]; movement.RotationPivotLeft1 = pivots[3];
		movement.RotationPivotCenter = pivots[4]; movement.RotationPivotCenter1 = pivots[5];
		movement.RotationPivotRight = pivots[6]; movement.RotationPivotRight1 = pivots[7];
		movement.RotationPivotFarRight = pivots[8]; movement.RotationPivotFarRight1 = pivots[9];

		// The arm: cab, boom, stick and bucket, each a rigidbody on a joint that RotateObjects turns.
		ExcavatorDriver driver = Excavator.GetComponent<ExcavatorDriver>();
		driver.Cab.rotateObjHost = Joint(Excavator, "Cab", new Vector3(0, 2, 0), RotateObjects.Axis.Y, false);
		Part(driver.Cab.rotateObjHost.transform, "Glass", new Vector3(0, 1, 0), typeof(MeshRenderer)).renderer.sharedMaterial = Job.skins[0].glass;
		driver.Boom.rotateObjHost = Joint(driver.Cab.rotateObjHost.transform, "Boom", new Vector3(-1, 0.5f, 0), RotateObjects.Axis.Z, true);
		driver.Stick.rotateObjHost = Joint(driver.Boom.rotateObjHost.transform, "Stick", new Vector3(-3, 1, 0), RotateObjects.Axis.Z, true);
		driver.Bucket.rotateObjHost = Joint(driver.Stick.rotateObjHost.transform, "Bucket", new Vector3(-2, -1.5f, 0), RotateObjects.Axis.Z, true);
		driver.Bucket.rotateObjHost.gameObject.AddComponent<BoxCollider>();

		// The camera rig: the inner camera sits in the cab and, in the follow view, orbits the machine.
		SwitchCamera cameras = new GameObject("SwitchCamera").AddComponent<SwitchCamera>();
		cameras.SwitchSpeed = 2;
		cameras.ConstantInnerCamTransform = Part(Excavator, "ConstantInnerCam", new Vector3(0, 3, 0));
		cameras.FollowCamTransform = Part(Excavator, "FollowCam", new Vector3(10, 8, 0));
		cameras.ResetFollowCam = Part(Excavator, "ResetFollowCam", new Vector3(10, 8, 0));
		cameras.FollowCamTransform.rotation = cameras.ResetFollowCam.rotation = Quaternion.Euler(30, -90, 0);
		cameras.InnerCamera = Part(Excavator, "InnerCamera", new Vector3(0, 3, 0), typeof(Camera), typeof(GestureBasedCameraHandler)).camera;
		cameras.InnerCamera.fieldOfView = 76;
		GestureBasedCameraHandler gestures = cameras.InnerCamera.GetComponent<GestureBasedCameraHandler>();
		gestures.target = Excavator;
		gestures.FollowCamTransform = cameras.FollowCamTransform;
		Say(cameras.gameObject, () => string.Format("Camera fov {0:F0}, yaw {1:F0}, pitch {2:F0}, {3:F1} from the machine, last gesture {4}", cameras.InnerCamera.fieldOfView,
			cameras.InnerCamera.transform.eulerAngles.y, cameras.InnerCamera.transform.eulerAngles.x, Vector3.Distance(cameras.InnerCamera.transform.position, Excavator.position), GameStateManager.Instance.touchEvent));
		// An object that keeps to the follow camera's pose, taking the rig from GameStateManager.
		Add<UpdatePosition>("FollowCamPose").followcam = true;

		// The HUD, switched on by JobSpecifics; its health meter has four images and fails on the last.
		GameObject hud = new GameObject("InGameGUI");
		hud.SetActive(false);
		Gui = hud.AddComponent<InGameGUI>();
		Gui.healthMeter.rect = new Rect(800, 60, 190, 40);
		Gui.healthMeter.textures = new GUIItemData[4];
		for (int i = 0; i < 4; i++)
		{
			Gui.healthMeter.textures[i] = (GUIItemData)Activator.CreateInstance(typeof(GUIItemData), true);
			Gui.healthMeter.textures[i].content = new GUIContent();
			Gui.healthMeter.textures[i].disabledContent = new GUIContent();
		}
		Fill(Gui);
		// While the foreman talks (enableGUI off) the menu bar's buttons that open a window are greyed out and take no clicks.
		Gui.pauseButton.canBeDisabled = Gui.ChuksMessageButtons.canBeDisabled = Gui.shopButton.canBeDisabled = Gui.SandboxChecklistButton.canBeDisabled = true;
		for (int i = 0; i < 4; i++) Gui.healthMeter.textures[i].Image = new Texture2D { name = "Health" + (4 - i) };
		Gui.ChuksAudio = new[] { new AudioClip { name = "chuck" } };
		Gui.MenuBar.type = Gui.chucksWindow.windowData.type = GUIItemData.Type.Box;
		Gui.ChuksMessageButtons.type = GUIItemData.Type.Button;
		Gui.scoopCredits.data.type = Gui.XPValue.type = GUIItemData.Type.Label;
		Gui.progressBar.bar.type = Gui.ChuksPic.type = Gui.checkPointAnimation.CheckPointTexture.type = GUIItemData.Type.Image;
		Gui.progressBar.bar.Image = new Texture2D { name = "Progress" };
		Gui.ChuksPic.Image = new Texture2D { name = "Chuck" };
		Gui.checkPointAnimation.CheckPointTexture.Image = new Texture2D { name = "CheckPoint" };
		Gui.checkPointAnimation.finalScale = 1;
		Gui.checkPointAnimation.speed = 2;
		Gui.checkPointAnimation.stayTime = 0.5f;
		Gui.checkPointAnimation.Times = 1;
		Gui.chucksWindow.rectScrollView = new Rect(200, 150, 600, 400);
		Gui.chucksWindow.lableRect = new Rect(0, 0, 580, 40);
		Gui.chucksWindow.yMargin = 10;
		// The skip and checklist buttons act only in the tutorial and the sandbox.
		if (Job.jobId != 12) Gui.skipButton.rect = new Rect(0, 0, 0, 0);
		if (Job.jobId != 13) Gui.SandboxChecklistButton.rect = new Rect(0, 0, 0, 0);
		Gui.switchCamera = cameras;
		Gui.optionWindow = Add<OptionsWindow>("OptionsWindow", false);
		// At the job's start, on a phone or tablet with no tilt calibration yet, the calibration window comes first.
		CheckCalibration check = Add<CheckCalibration>("CheckCalibration");
		check.EnableOnCalibrationLost = new[] { Calibration(Gui.optionWindow, new GameObject("Calibrated")).gameObject };

		Timer timer = Add<Timer>("Timer");
		timer.chukTextOnTimerEnd = new GameObject("TimeUp");
		timer.chukTextOnTimerEnd.SetActive(false);
		// Jobs 2, 4 and 5 count down from their time limit, as the HUD's clock shows them.
		timer.countDown = Job.jobId == 2 || Job.jobId == 4 || Job.jobId == 5;
		timer.min = timer.countDown ? Job.maxJobTimeInMinutes : 0;

		ExcavatorInputHandeler input = new GameObject("InputHandler").AddComponent<ExcavatorInputHandeler>();
		input.LeftJoyStickRect = new Rect(20, 500, 200, 200);
		input.RightJoyStickRect = new Rect(804, 500, 200, 200);
		input.left = Pad(input, JoyPadHandler.Type.Left, "CameraButton", new Rect(20, 710, 200, 40));
		input.right = Pad(input, JoyPadHandler.Type.Right, "HoldButton", new Rect(804, 710, 200, 40));

		// The task: a flag ahead, then a second one aside; past the first lies a zone that costs a
		// health point on entering and every half second inside.
		GameObject flag2 = Flag("Flag2", new Vector3(-10, 1, 15), new GameObject[0]);
		GameObject flag1 = Flag("Flag1", new Vector3(-10, 1, 0), new[] { flag2 });
		LevelCollider zone = Add<LevelCollider>("NoGoZone");
		zone.transform.position = new Vector3(-35, 1, 0);
		BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(20, 4, 40);
		box.isTrigger = true;
		zone.PlayerObjectTags = new[] { "Excavator" };
		zone.healthPointsLoss = zone.XPLoss = zone.ScoopCreditsLoss = 1;
		zone.timeinForRecalculateLoss = 0.5f;
		Job.DynamicObjects = new GameObject("DynamicObjects").transform;
		Part(Job.DynamicObjects, "Crate", new Vector3(-5, 0.5f, 6), typeof(Rigidbody), typeof(BoxCollider));

		GameObject message = Add<ChuksMessageScript>("ChuckMessage", false).gameObject;
		ChuksMessageScript chuck = message.GetComponent<ChuksMessageScript>();
		chuck.showMenuOnStart = chuck.ShowMenuOnEnd = true;
		chuck.ChuksMessages = new[] { Message(0, flag1) };

		Job.gui = Gui;
		Job.Excavator = Excavator;
		Job.inputHandler = input;
		Job.innerCamera = cameras.InnerCamera.transform;
		Job.switchCamera = cameras;
		Job.optionsWindow = Gui.optionWindow;
		Job.timer = timer;
		Job.Collectables = new[] { flag1.transform, flag2.transform };
		Job.ResetExcavatorPosition = Excavator.position;
		Job.ResetExcavatorRotation = Excavator.rotation;
		Job.startState = State("StartState", message);
		Job.restartState = State("RestartState", flag1);
		if (Job.jobId == 13) BuildSandbox();
		if (Job.jobId <= 8) BuildJobEnd();
		if (Job.jobId == 13 || Job.jobId == 1 || Job.jobId == 3 || Job.jobId == 5) BuildDigging();
		BuildControls();
		BuildHazards();
		if (Job.jobId == 12) BuildTutorial(); else BuildStages();
		if (Job.jobId == 3) BuildFlyThrough(cameras.InnerCamera.transform);
	}

	/// <summary>Job 3 opens with a fly-through on a four-point curve that stops at the second point to show the site's sign.</summary>
	static void BuildFlyThrough(Transform camera)
	{
		CameraAnimation fly = new GameObject("FlyThrough", typeof(BezierCurve), typeof(CameraAnimation)).GetComponent<CameraAnimation>();
		Vector3[] points = { new Vector3(0, 5, -20), new Vector3(10, 5, -10), new Vector3(10, 5, 10), new Vector3(0, 5, 20) };
		for (int i = 0; i < points.Length; i++) Part(fly.transform, "Point" + i, points[i]);
		fly.InitAnimationPosition = Part(null, "FlyFrom", points[0]).gameObject;
		fly.ExitAnimationPosition = Part(null, "FlyTo", new Vector3(0, 3, -8)).gameObject;
		fly.max_traversal = 1;
		fly.Speed = 3;
		GameObject sign = new GameObject("SiteSign");
		sign.SetActive(false);
		CameraAnimation.PauseInAnimation pause = new CameraAnimation.PauseInAnimation { index = 1, pauseTime = 0.5f, speedForNextPosition = 5, EnableOnPause = new[] { sign }, DisableOnPause = new GameObject[0] };
		typeof(CameraAnimation).GetField("pauseInAnimation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fly, new List<CameraAnimation.PauseInAnimation> { pause });
		Say(fly.gameObject, () => string.Format("Fly-through {0}: camera under {1} at {2}, sign {3}", fly.gameObject.activeSelf ? "on" : "off", camera.parent.name, camera.position, sign.activeSelf ? "shown" : "hidden"));
	}

	static Transform Part(Transform parent, string name, Vector3 at, params Type[] components)
	{
		Transform t = new GameObject(name, components).transform;
		t.parent = parent;
		t.localPosition = at;
		return t;
	}

	static RotateObjects Joint(Transform parent, string name, Vector3 at, RotateObjects.Axis axis, bool limited)
	{
		RotateObjects joint = Part(parent, name, at, typeof(Rigidbody), typeof(ConfigurableJoint), typeof(RotateObjects)).GetComponent<RotateObjects>();
		Fill(joint);
		joint.AxisOfRotation = axis;
		joint.Speed = 30;
		joint.isLimit = limited;
		joint.minLimit = -60;
		joint.maxLimit = 60;
		return joint;
	}

	static JoyPadHandler Pad(ExcavatorInputHandeler input, JoyPadHandler.Type type, string button, Rect buttonRect)
	{
		JoyPadHandler pad = Part(input.transform, type + "Pad", Vector3.zero, typeof(JoyPadHandler)).GetComponent<JoyPadHandler>();
		Fill(pad);
		pad.type = type;
		pad.TextureRect = type == JoyPadHandler.Type.Left ? input.LeftJoyStickRect : input.RightJoyStickRect;
		pad.ConsoleButtons.type = GUIItemData.Type.Toggle;
		pad.ConsoleButtons.content.text = button;
		pad.ConsoleButtons.rect = buttonRect;
		pad.XThreshold = pad.YThreshold = 0.3f;
		pad.JoyStickcolor = Color.white;
		return pad;
	}

	/// <summary>A checkpoint flag the excavator collects by driving into it, off until its task begins.</summary>
	static GameObject Flag(string name, Vector3 at, GameObject[] next)
	{
		GameObject flag = Box(name, at, new Vector3(1, 2, 4), true, false);
		CollectableObject collectable = flag.AddComponent<CollectableObject>();
		Fill(collectable);
		collectable.CollidingObjectTag = "Excavator";
		collectable.setCheckpoint = true;
		collectable.OnCollectionEnableObject = next;
		return flag;
	}

	/// <summary>A job state that shows the loading image for a second and then starts what it enables.</summary>
	static GameObject State(string name, GameObject enable)
	{
		JobState state = Add<JobState>(name, false);
		state.showLoading = true;
		state.showMenu = true;
		state.startDelay = 1;
		state.EnableOnStart = new[] { enable };
		return state.gameObject;
	}
}
