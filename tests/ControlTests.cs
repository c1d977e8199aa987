/*
 * Drives job 1 through console commands. StartJob boots, sets up a profile, loads the level and
 * switches to Android, and each test then feeds touch, tilt, click and wait commands through Run
 * and reads joint angles, the excavator's pose, toggles and audio. Push turns a pad reading into
 * screen pixels, Step times one frame's turn between two identical pushes, and Turned reports
 * which arm joints moved during a held push. The expected angles count each touch command as one
 * 0.02-second step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The controls of the example's job level on an Android device, from typed touches and tilts: the arm
/// joysticks (through GameStateManager, ExcavatorInputHandeler, JoyPadHandler and ExcavatorDriver),
/// the console toggles, and driving by tilt (ExcavatorMovement).
/// </summary>
public class ControlTests : GameTest
{
	/// <summary>
	/// This is read on each use, so it gives the manager of whatever level is loaded at that
	/// moment.
	/// </summary>
	static GameStateManager Game { get { return GameStateManager.Instance; } }
	const JoyPadHandler.Type Left = JoyPadHandler.Type.Left, Right = JoyPadHandler.Type.Right;
	ExcavatorDriver driver;
	ExcavatorMovement movement;

	/// <summary>Job 1 running on a device, for a profile with these controls and the engine at half volume.</summary>
	OptionsData StartJob(OptionsData.ControlType type = OptionsData.ControlType.ISO, bool advanced = false)
	{
		host.Start();
		Profile();
		// A flat reading, so the excavator does not drive by tilt until a test types one.
		Input.acceleration = new Vector3(0, 0, -1);
		Application.LoadLevel(Scenes.FirstJob);
		host.Run(2f);
		// These are the live options of the profile in use, which the controls read as they run,
		// so the ISO/SAE test can switch the type midway.
		OptionsData options = Game.profileManager.GetCurrentProfile().options;
		options.type = type;
		options.advancedControls = advanced;
		// 500 shows up as an audio volume of 0.5 in the boom and track sounds checked below.
		options.ExcavatorVolume = 500;
		Application.platform = RuntimePlatform.Android;
		driver = Scenes.Excavator.GetComponent<ExcavatorDriver>();
		movement = Scenes.Excavator.GetComponent<ExcavatorMovement>();
		return options;
	}

	/// <summary>A finger on the stick where its pad reads (x, y), y up, a pad's half width being 1.</summary>
	void Push(JoyPadHandler.Type pad, float x, float y)
	{
		// The pads are centred at (120, 168) and (904, 168), with 100 pixels to a unit, so
		// Push(Right, 0, 0.7f) touches 904 238.
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1}", (pad == Left ? 120 : 904) + 100 * x, 168 + 100 * y));
	}

	/// <summary>How far the joint turns in one step of a finger held at (x, y).</summary>
	float Step(RotateObjects joint, JoyPadHandler.Type pad, float x, float y)
	{
		Push(pad, x, y);
		// The first push puts the finger down and only the second is timed, so the difference is
		// one frame's turn.
		float was = joint.curAngle;
		Push(pad, x, y);
		return joint.curAngle - was;
	}

	/// <summary>The joints that a held push turned, then the finger lifted.</summary>
	string Turned(JoyPadHandler.Type pad, float x, float y)
	{
		// The joints are listed in this order, so names come back as Cab, Boom, Stick, Bucket,
		// comma-joined, with an empty string when none moved.
		ExcavatorDriver.DriverObjects[] joints = { driver.Cab, driver.Boom, driver.Stick, driver.Bucket };
		float[] was = new float[4];
		for (int i = 0; i < 4; i++) was[i] = joints[i].rotateObjHost.curAngle;
		Push(pad, x, y);
		Push(pad, x, y);
		Run("release");
		List<string> turned = new List<string>();
		for (int i = 0; i < 4; i++)
			if (joints[i].rotateObjHost.curAngle != was[i]) turned.Add(joints[i].rotateObjHost.name);
		return string.Join(",", turned);
	}

	[Fact]
	public void RightStickUpTurnsTheBoomBySpeedTimesExtentToItsLimitWithItsSoundsAndStopsWhenLifted()
	{
		StartJob();
		RotateObjects boom = driver.Boom.rotateObjHost;
		// An x angle of 10 lets the check below show that the joint writes only its z angle.
		boom.transform.localRotation = Quaternion.Euler(10, 0, 0);
		// Each expected value is one 0.02-second step at speed 30: a 0.7 push counts as 0.75 of
		// full speed (0.45 degrees) and a 0.4 push as 0.5 (0.3 degrees).
		Assert.Equal(30 * 0.75f * 0.02f, Step(boom, Right, 0, 0.7f), 4);
		Assert.Equal(30 * 0.5f * 0.02f, Step(boom, Right, 0, 0.4f), 4);
		Assert.Equal(new Vector3(10, 0, boom.curAngle).ToString(), boom.transform.localRotation.eulerAngles.ToString());
		Assert.True(boom.audio.isPlaying && boom.audio.clip == boom.inMotionSound && boom.audio.volume == 0.5f);
		Run("release");
		float lifted = boom.curAngle;
		Run("wait 0.5");
		Assert.Equal(lifted, boom.curAngle);
		Assert.False(boom.audio.isPlaying);

		Push(Right, 0, 1);
		Run("wait 3");
		// Three seconds at full speed would turn 90 degrees, so stopping at 60 shows the boom's
		// limit.
		Assert.Equal(60, boom.curAngle);
		Assert.Equal(0, driver.Cab.rotateObjHost.curAngle + driver.Stick.rotateObjHost.curAngle + driver.Bucket.rotateObjHost.curAngle);
		Run("release");

		Scenes.Job.LockJoyStickControls = true;
		Assert.Equal("", Turned(Right, 0, -0.7f));
		Scenes.Job.LockJoyStickControls = false;
		Run("click pauseButton");
		Assert.Equal("", Turned(Right, 0, -0.7f));
	}

	[Fact]
	public void LeftToggleSwitchesTheCameraUnlessLockedAndRightToggleHoldsTheMachineUnlessTheTracksAreLocked()
	{
		StartJob();
		Game.isCameraLocked = true;
		// With the camera locked, Run's output shows the toggle unchecked, and the cab camera
		// stays on.
		Assert.Contains("Toggle [ ] CameraButton", Run("click CameraButton", "wait 1"));
		Assert.True(Game.switchCamera.InnerActive);
		Game.isCameraLocked = false;
		Run("click CameraButton", "wait 1");
		Assert.False(Game.switchCamera.InnerActive);

		Assert.Contains("Toggle [x] HoldButton", Run("click HoldButton"));
		Vector3 at = Scenes.Excavator.position;
		Run("tilt 0 0.6 -0.8", "wait 0.5");
		Assert.Equal(at, Scenes.Excavator.position);
		Run("click HoldButton", "wait 0.5");
		Assert.NotEqual(at, Scenes.Excavator.position);

		Scenes.Job.TrackLock();
		Assert.Contains("Toggle [x] HoldButton", Run("click HoldButton"));
		Assert.True(Game.HoldPosition());
	}

	[Fact]
	public void ForwardTiltDrivesForwardScrollingTheTracksTurningLeversAndWheelsAndAPauseStopsIt()
	{
		StartJob();
		Vector3 start = Scenes.Excavator.position;
		Run("tilt 0 0.6 -0.8", "wait 1");
		Vector3 at = Scenes.Excavator.position;
		// Forward in this level is expected along -x: more than 1 unit in a second, with z
		// unchanged.
		Assert.True(at.x < start.x - 1 && Mathf.Abs(at.z - start.z) < 0.01f);
		Assert.True(movement.isMovingForward() && !movement.isMovingBackward() && movement.IsMoved);
		Assert.NotEqual(0, movement.LeftTracks.renderer.sharedMaterial.mainTextureOffset.x);
		Vector3 lever = movement.LeftLever.localRotation.eulerAngles, wheel = movement.LeftWheels[0].localRotation.eulerAngles;
		// eulerAngles fall in 0..360, so a y above 300 reads as a small turn the other way.
		Assert.True(Mathf.Abs(lever.x - 10) < 0.01f && lever.y > 300 && Mathf.Abs(wheel.z - 90) < 0.01f && wheel.y > 300);
		Assert.True(movement.audioSource.pitch > 1 && movement.audioSource.volume == 0.5f);

		Run("click pauseButton");
		at = Scenes.Excavator.position;
		Run("wait 1");
		Assert.Equal(at, Scenes.Excavator.position);
	}

	[Fact]
	public void IsoPutsTheBoomOnTheRightStickAndTheStickOnTheLeftSaeTheOtherWayRound()
	{
		OptionsData options = StartJob();
		Assert.Equal("Boom", Turned(Right, 0, 0.7f));
		Assert.Equal("Stick", Turned(Left, 0, 0.7f));
		Assert.Equal("Bucket", Turned(Right, 0.7f, 0));
		Assert.Equal("Cab", Turned(Left, 0.7f, 0));
		options.type = OptionsData.ControlType.SAE;
		Assert.Equal("Stick", Turned(Right, 0, 0.7f));
		Assert.Equal("Boom", Turned(Left, 0, 0.7f));
		Assert.Equal("Bucket", Turned(Right, 0.7f, 0));
		Assert.Equal("Cab", Turned(Left, 0.7f, 0));
	}

	[Fact]
	public void SimpleControlsTurnNothingOnADiagonalAndShowTheStickRedAdvancedTurnBothJoints()
	{
		OptionsData options = StartJob();
		// In simple controls a diagonal (0.5 on both axes) turns no joint and shows the pad red,
		// while advanced controls turn both of its joints.
		Assert.Equal("", Turned(Right, 0.5f, 0.5f));
		Assert.True(Scenes.Job.inputHandler.right.showRed);
		Assert.Equal("Boom", Turned(Right, 0, 0.5f));
		Assert.False(Scenes.Job.inputHandler.right.showRed);
		options.advancedControls = true;
		Assert.Equal("Boom,Bucket", Turned(Right, 0.5f, 0.5f));
		Assert.False(Scenes.Job.inputHandler.right.showRed);
		// A centred axis gives direction 0 (Utils.Sign), so its joint stays still.
		Assert.Equal("Bucket", Turned(Right, 0.5f, 0));
	}

	[Fact]
	public void TiltsInsideTheDeadZonesAndTouchesNearAStickCentreMoveNothing()
	{
		StartJob();
		Vector3 start = Scenes.Excavator.position;
		// A forward tilt of 0.12 lies inside the dead zone; later a side tilt of -0.09 still
		// drives straight, while -0.2 turns left.
		Run("tilt 0 0.12 -0.99", "wait 1");
		Assert.Equal(start, Scenes.Excavator.position);
		Assert.False(movement.isMovingForward() || movement.IsMoved);
		Run("tilt -0.09 0.6 -0.8", "wait 1");
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, Scenes.Excavator.eulerAngles.y)) < 0.01f && movement.isMovingForward() && !movement.isMovingForwardLeft());
		Run("tilt -0.2 0.6 -0.8", "wait 1");
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, Scenes.Excavator.eulerAngles.y)) > 1 && movement.isMovingForwardLeft());

		Assert.Equal("", Turned(Right, 0.25f, 0.25f));
	}

	[Fact]
	public void AStickDraggedPastItsRimToTheLeftOrUpTurnsItsJointThatWayAtFullSpeed()
	{
		StartJob();
		// The finger goes down inside the pad first, so the later point past the rim, about 1.01
		// from the centre, counts as a drag and turns at the full 30 × 0.02.
		Push(Left, 0.5f, 0);
		Assert.Equal(-30 * 0.02f, Step(driver.Cab.rotateObjHost, Left, -0.97f, 0.28f), 4);
		Run("release");
		Push(Right, 0, -0.5f);
		Assert.Equal(30 * 0.02f, Step(driver.Boom.rotateObjHost, Right, 0.28f, 0.97f), 4);
	}

	[Fact]
	public void AStickHeldWhileASecondFingerRestsElsewhereTurnsItsJointAndNotTheCamera()
	{
		StartJob();
		RotateObjects boom = driver.Boom.rotateObjHost;
		// (904, 238) is the right pad at reading (0, 0.7) and (512, 500) lies on no pad; two
		// frames pass before the timed one.
		Run("touch 904 238 512 500", "touch 904 238 512 500");
		float was = boom.curAngle;
		Run("touch 904 238 512 500");
		Assert.Equal(30 * 0.75f * 0.02f, boom.curAngle - was, 4);
		Assert.True(Game.lockedOnJoyStick);
	}
}
