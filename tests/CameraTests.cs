using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The camera rig of the example's job level, reached from the menu: the cab camera (field of view
/// 76) that the console's CameraButton blends to the follow camera (55), whose gesture handler
/// orbits the excavator as touches routed through GameStateManager turn and zoom it.
/// </summary>
public class CameraTests : GameTest
{
	GameStateManager game;
	SwitchCamera rig;
	GestureBasedCameraHandler handler;
	Transform excavator;

	void StartJob()
	{
		host.Start();
		Profile("Cam");
		Application.LoadLevel(Scenes.FirstJob);
		host.Run(1f);
		game = GameStateManager.Instance;
		rig = game.switchCamera;
		handler = rig.cameraHandler;
		excavator = Scenes.Excavator;
	}

	static Transform Child(Transform parent, string name, Vector3 position, Quaternion rotation)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = position;
		t.localRotation = rotation;
		return t;
	}

	static Touch Finger(float x, float y, float dx, float dy, TouchPhase phase)
	{
		return new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = phase };
	}

	static void Frame(params Touch[] touches)
	{
		Input.touches = touches;
		Player.Step();
		Input.touches = new Touch[0];
	}

	/// <summary>One finger from (x, y), moving by (dx, dy) each frame for the given frames, then lifted.</summary>
	static void Drag(float x, float y, float dx, float dy, int frames)
	{
		Frame(Finger(x, y, 0, 0, TouchPhase.Began));
		for (int i = 1; i <= frames; i++)
			Frame(Finger(x + dx * i, y + dy * i, dx, dy, TouchPhase.Moved));
		Frame(Finger(x + dx * frames, y + dy * frames, 0, 0, TouchPhase.Ended));
	}

	/// <summary>Two fingers at a and b, each moving by its delta each frame for the given frames.</summary>
	static void TwoFingers(Vector2 a, Vector2 da, Vector2 b, Vector2 db, int frames)
	{
		Frame(Finger(a.x, a.y, 0, 0, TouchPhase.Began), Finger(b.x, b.y, 0, 0, TouchPhase.Began));
		for (int i = 1; i <= frames; i++)
			Frame(Finger(a.x + da.x * i, a.y + da.y * i, da.x, da.y, TouchPhase.Moved), Finger(b.x + db.x * i, b.y + db.y * i, db.x, db.y, TouchPhase.Moved));
		Frame(Finger(a.x + da.x * frames, a.y + da.y * frames, 0, 0, TouchPhase.Ended), Finger(b.x + db.x * frames, b.y + db.y * frames, 0, 0, TouchPhase.Ended));
	}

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
		Application.platform = RuntimePlatform.Android;
		Run("click CameraButton", "wait 1");
		yaw0 = handler.transform.eulerAngles.y;
		float distance = Distance();

		Drag(400, 300, 10, 0, 15);
		Assert.Equal(45f, Yaw(), 1);
		Assert.Equal(distance, Distance(), 2);
		Assert.True(Vector3.Dot(handler.transform.rotation * Vector3.forward, (excavator.position - handler.transform.position).normalized) > 0.999f);
		Assert.True(handler.swiped);

		Frame(Finger(400, 300, 0, 0, TouchPhase.Began));
		Frame(Finger(400, 300, 0, 0, TouchPhase.Ended));
		Assert.Equal(GameStateManager.TouchInputEvent.Tapped, game.touchEvent);
		Assert.Equal(45f, Yaw(), 1);

		Frame(Finger(400, 300, 0, 0, TouchPhase.Began));
		Frame(Finger(420, 300, 20, 0, TouchPhase.Moved));
		Frame(Finger(440, 300, 20, 0, TouchPhase.Ended));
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
		Application.platform = RuntimePlatform.Android;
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
		StartJob();
		Vector3[] points = { new Vector3(0, 5, -20), new Vector3(10, 5, -10), new Vector3(10, 5, 10), new Vector3(0, 5, 20) };
		GameObject shown = new GameObject("ShownOnPause");
		shown.SetActive(false);
		CameraAnimation fly = null;
		Player.Build(() =>
		{
			fly = new GameObject("FlyThrough", typeof(BezierCurve), typeof(CameraAnimation)).GetComponent<CameraAnimation>();
			foreach (Vector3 p in points)
				Child(fly.transform, "Point", p, Quaternion.identity);
			fly.InitAnimationPosition = Child(null, "Init", points[0], Quaternion.identity).gameObject;
			fly.ExitAnimationPosition = Child(null, "Exit", new Vector3(0, 3, -8), Quaternion.identity).gameObject;
			fly.max_traversal = 1;
			fly.Speed = 3;
			CameraAnimation.PauseInAnimation pause = new CameraAnimation.PauseInAnimation { index = 1, pauseTime = 0.5f, speedForNextPosition = 5, EnableOnPause = new[] { shown }, DisableOnPause = new GameObject[0] };
			((List<CameraAnimation.PauseInAnimation>)typeof(CameraAnimation).GetField("pauseInAnimation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fly)).Add(pause);
		});
		Transform camera = handler.transform;

		host.Run(0.3f);
		Assert.Equal(fly.transform, camera.parent);
		Vector3 from = camera.position;
		host.Run(0.02f);
		Assert.True(Vector3.Dot(camera.rotation * Vector3.forward, (camera.position - from).normalized) > 0.99f);

		for (int i = 0; i < 200 && !shown.activeSelf; i++)
			host.Run(0.02f);
		Assert.True(shown.activeSelf);
		Assert.True(Vector3.Distance(camera.position, points[1]) < 0.5f);
		Vector3 paused = camera.position;
		host.Run(0.4f);
		Assert.Equal(paused, camera.position);

		host.Run(0.4f);
		Assert.True(Vector3.Distance(camera.position, points[1]) > 1f);
		host.Run(3f);
		Assert.False(fly.gameObject.activeSelf);
		Assert.Equal(excavator, camera.parent);
		Assert.True(Vector3.Distance(fly.ExitAnimationPosition.transform.position, camera.position) < 0.01f);
	}
}
