using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The camera rig of the example's job level, reached from the menu: the cab camera (field of view
/// 76) that the console's CameraButton blends to the follow camera (55), whose gesture handler
/// orbits the excavator as touches routed through GameStateManager turn and zoom it; and job 3's
/// fly-through.
/// </summary>
public class CameraTests : GameTest
{
	GameStateManager game;
	SwitchCamera rig;
	GestureBasedCameraHandler handler;
	Transform excavator;

	void StartJob(int level = Scenes.FirstJob)
	{
		host.Start();
		Profile("Cam");
		Run("open " + level);
		game = GameStateManager.Instance;
		rig = game.switchCamera;
		handler = rig.cameraHandler;
		excavator = Scenes.Excavator;
	}

	/// <summary>Fingers put down at their points, each moved by its step each frame for the given frames, then lifted (point, step, point, step).</summary>
	void Fingers(int frames, params Vector2[] pointAndStep)
	{
		for (int i = 0; i <= frames; i++)
		{
			string touch = "touch";
			for (int f = 0; f < pointAndStep.Length; f += 2)
				touch += string.Format(CultureInfo.InvariantCulture, " {0} {1}", pointAndStep[f].x + pointAndStep[f + 1].x * i, pointAndStep[f].y + pointAndStep[f + 1].y * i);
			Run(touch);
		}
		Run("release");
	}

	void Drag(float x, float y, float dx, float dy, int frames) { Fingers(frames, new Vector2(x, y), new Vector2(dx, dy)); }
	void TwoFingers(Vector2 a, Vector2 da, Vector2 b, Vector2 db, int frames) { Fingers(frames, a, da, b, db); }

	// Turned from the yaw at the start of the test, in -180..180, so a start near 270 does not wrap.
	float yaw0;
	float Yaw() { return Mathf.DeltaAngle(yaw0, handler.transform.eulerAngles.y); }
	float Pitch() { return Mathf.DeltaAngle(0, handler.transform.eulerAngles.x); }
	float Distance() { return Vector3.Distance(handler.transform.position, excavator.position); }

	[Fact]
	public void CameraButtonBlendsFromTheCabCameraToTheFollowCameraAndBackButNotWhilePaused()
	{
		StartJob();
		Camera camera = rig.InnerCamera;
		Assert.Equal(76f, camera.fieldOfView);
		Run("click CameraButton");
		Assert.True(rig.switching);
		Assert.InRange(camera.fieldOfView, 56f, 75f);
		Run("wait 1");
		Assert.False(rig.switching);
		Assert.Equal(55f, camera.fieldOfView);
		Assert.True(handler.enabled && handler.enableTracking);

		Run("click CameraButton", "wait 1");
		Assert.Equal(76f, camera.fieldOfView);
		Assert.False(handler.enabled);
		Assert.True(Vector3.Distance(camera.transform.position, rig.ConstantInnerCamTransform.position) < 0.01f);

		// A job's end pauses the game and then resets the camera; paused, the toggle leaves all as it was.
		Run("click CameraButton", "wait 1", "click pauseButton");
		game.ResetCamera();
		Run("wait 1");
		Assert.False(rig.switching || rig.InnerActive);
		Assert.True(handler.enabled);
		Assert.Equal(55f, camera.fieldOfView);
	}

	[Fact]
	public void DragsTurnAndPinchesZoomTheFollowCameraThroughGameStateManager()
	{
		StartJob();
		Run("platform Android", "click CameraButton", "wait 1");
		yaw0 = handler.transform.eulerAngles.y;
		float distance = Distance();

		Drag(400, 300, 10, 0, 15);
		Assert.Equal(45f, Yaw(), 1);
		Assert.Equal(distance, Distance(), 2);
		Assert.True(Vector3.Dot(handler.transform.rotation * Vector3.forward, (excavator.position - handler.transform.position).normalized) > 0.999f);
		Assert.True(handler.swiped);

		Run("touch 400 300", "release");
		Assert.Equal(GameStateManager.TouchInputEvent.Tapped, game.touchEvent);
		Assert.Equal(45f, Yaw(), 1);

		Run("touch 400 300", "touch 420 300", "release 440 300");
		Assert.Equal(GameStateManager.TouchInputEvent.QuickSwiped, game.touchEvent);
		float released = Yaw();
		host.Run(1f);
		float coasted = Yaw();
		host.Run(0.2f);
		Assert.InRange(coasted - released, 1f, 20f);
		Assert.Equal(coasted, Yaw(), 2);

		TwoFingers(new Vector2(450, 300), new Vector2(-10, 0), new Vector2(550, 300), new Vector2(10, 0), 5);
		float near = Distance();
		Assert.True(near < distance);
		TwoFingers(new Vector2(400, 300), new Vector2(10, 0), new Vector2(600, 300), new Vector2(-10, 0), 5);
		Assert.Equal(near + 5, Distance(), 1);

		float yaw = Yaw();
		TwoFingers(new Vector2(450, 300), new Vector2(10, 0), new Vector2(550, 300), new Vector2(10, 0), 5);
		Assert.Equal(GameStateManager.TouchInputEvent.Panned, game.touchEvent);
		Assert.Equal(yaw + 15, Yaw(), 1);
		// Fingers put down farther apart than the last gesture ended pan too, and zoom nothing.
		float far = Distance();
		TwoFingers(new Vector2(400, 300), new Vector2(10, 0), new Vector2(600, 300), new Vector2(10, 0), 5);
		Assert.Equal(far, Distance(), 2);

		game.SetPause(true);
		Vector3 before = handler.transform.position;
		Drag(400, 300, 10, 10, 15);
		TwoFingers(new Vector2(450, 300), new Vector2(-10, 0), new Vector2(550, 300), new Vector2(10, 0), 5);
		Assert.Equal(before, handler.transform.position);
	}

	[Fact]
	public void PitchStaysWithinTheVerticalLimits()
	{
		StartJob();
		Run("platform Android");
		// A follow pose below the lower limit reads as a pitch of 350; it is taken as -10 and clamped.
		rig.FollowCamTransform.rotation = Quaternion.Euler(-10, -90, 0);
		Run("click CameraButton", "wait 1");
		Assert.Equal(handler.yMinLimit, Pitch(), 1);
		Drag(400, 300, 0, -20, 30);
		Assert.Equal(handler.yMaxLimit, Pitch(), 1);
		Drag(400, 300, 0, 20, 30);
		Assert.Equal(handler.yMinLimit, Pitch(), 1);
	}

	[Fact]
	public void FlyThroughFollowsTheCurvePausesAtItsIndexAndGivesTheCameraBack()
	{
		StartJob(Scenes.FirstJob + 3);
		CameraAnimation fly = (CameraAnimation)Object.FindObjectOfType(typeof(CameraAnimation));
		GameObject shown = ((List<CameraAnimation.PauseInAnimation>)typeof(CameraAnimation).GetField("pauseInAnimation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fly))[0].EnableOnPause[0];
		Vector3 stop = new Vector3(10, 5, -10);   // the curve's second point, where it pauses
		Transform camera = handler.transform;

		Assert.Equal(fly.transform, camera.parent);
		Vector3 from = camera.position;
		host.Run(0.02f);
		Assert.True(Vector3.Dot(camera.rotation * Vector3.forward, (camera.position - from).normalized) > 0.99f);

		for (int i = 0; i < 200 && !shown.activeSelf; i++)
			host.Run(0.02f);
		Assert.True(shown.activeSelf);
		Assert.True(Vector3.Distance(camera.position, stop) < 0.5f);
		Vector3 paused = camera.position;
		host.Run(0.4f);
		Assert.Equal(paused, camera.position);

		host.Run(0.4f);
		Assert.True(Vector3.Distance(camera.position, stop) > 1f);
		host.Run(3f);
		Assert.False(fly.gameObject.activeSelf);
		Assert.Equal(excavator, camera.parent);
		Assert.True(Vector3.Distance(fly.ExitAnimationPosition.transform.position, camera.position) < 0.01f);

		// Enabled again, it takes the camera and flies anew.
		fly.gameObject.SetActive(true);
		host.Run(0.2f);
		Assert.True(fly.gameObject.activeSelf);
		Assert.Equal(fly.transform, camera.parent);
	}
}
