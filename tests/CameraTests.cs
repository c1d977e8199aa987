using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The job level's camera rig, joined to GameStateManager as JobSpecifics joins it: the cab pose and
/// the follow poses on the excavator, the inner camera (field of view 76) carrying the gesture handler
/// that orbits the excavator, and the console (InGameGUI) that toggles between the two views.
/// </summary>
public class CameraTests : GameTest
{
	GameStateManager game;
	SwitchCamera rig;
	GestureBasedCameraHandler handler;
	InGameGUI console;
	Transform excavator;

	void BuildJob()
	{
		host.Start();
		Run("click SetProfile", "click CreateNew", "type Cam", "click Done", "click SelectProfile");
		Player.Build(() =>
		{
			excavator = new GameObject("Excavator").transform;
			Transform cab = Child(excavator, "ConstantInnerCam", new Vector3(0, 2, 1), Quaternion.identity);
			Camera camera = new GameObject("InnerCamera", typeof(Camera), typeof(GestureBasedCameraHandler)).GetComponent<Camera>();
			camera.fieldOfView = 76;
			camera.transform.parent = excavator;
			camera.transform.localPosition = cab.localPosition;
			rig = new GameObject("SwitchCamera").AddComponent<SwitchCamera>();
			rig.InnerCamera = camera;
			rig.ConstantInnerCamTransform = cab;
			rig.FollowCamTransform = Child(excavator, "FollowCam", new Vector3(0, 10, -10), Quaternion.Euler(45, 0, 0));
			rig.ResetFollowCam = Child(excavator, "ResetFollowCam", new Vector3(0, 10, -10), Quaternion.Euler(45, 0, 0));
			rig.SwitchSpeed = 2;
			handler = camera.GetComponent<GestureBasedCameraHandler>();
			handler.target = excavator;
			handler.FollowCamTransform = rig.FollowCamTransform;
			GameObject gui = new GameObject("InGameGUI");
			gui.SetActive(false);
			console = gui.AddComponent<InGameGUI>();
			console.switchCamera = rig;
		});
		game = GameStateManager.Instance;
		game.Excavator = excavator;
		game.switchCamera = rig;
		game.InitializeVariables();
		host.Run(0.1f);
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
		Frame(Finger(a.x + da.x * frames, a.y, 0, 0, TouchPhase.Ended), Finger(b.x + db.x * frames, b.y, 0, 0, TouchPhase.Ended));
	}

	float Yaw() { return handler.transform.eulerAngles.y; }
	float Pitch() { return Mathf.DeltaAngle(0, handler.transform.eulerAngles.x); }
	float Distance() { return Vector3.Distance(handler.transform.position, excavator.position); }

	void ToFollowView()
	{
		console.OnRightConsoleButton(true);
		host.Run(1f);
	}

	[Fact]
	public void ConsoleToggleBlendsFromTheCabCameraToTheFollowCameraAndBackButNotWhilePaused()
	{
		BuildJob();
		Camera camera = rig.InnerCamera;
		console.OnRightConsoleButton(true);
		host.Run(0.2f);
		Assert.True(rig.switching);
		Assert.InRange(camera.fieldOfView, 56f, 75f);
		host.Run(0.5f);
		Assert.False(rig.switching);
		Assert.Equal(55f, camera.fieldOfView);
		Assert.True(handler.enabled && handler.enableTracking);
		Assert.True(Vector3.Distance(camera.transform.position, new Vector3(0, 10, -10)) < 0.01f);

		game.SetPause(true);
		console.OnRightConsoleButton(true);
		host.Run(1f);
		Assert.False(rig.switching || rig.InnerActive);
		Assert.True(handler.enabled);
		Assert.Equal(55f, camera.fieldOfView);

		game.SetPause(false);
		console.OnRightConsoleButton(true);
		host.Run(1f);
		Assert.Equal(76f, camera.fieldOfView);
		Assert.False(handler.enabled);
		Assert.True(Vector3.Distance(camera.transform.position, rig.ConstantInnerCamTransform.position) < 0.01f);
	}

	[Fact]
	public void DragsTurnAndPinchesZoomTheFollowCameraThroughGameStateManager()
	{
		BuildJob();
		Application.platform = RuntimePlatform.Android;
		ToFollowView();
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
		BuildJob();
		Application.platform = RuntimePlatform.Android;
		rig.FollowCamTransform.localPosition = Quaternion.Euler(-10, 0, 0) * new Vector3(0, 0, -10);
		rig.FollowCamTransform.localRotation = Quaternion.Euler(-10, 0, 0);
		ToFollowView();
		Assert.Equal(handler.yMinLimit, Pitch(), 1);
		Drag(400, 300, 0, -20, 30);
		Assert.Equal(handler.yMaxLimit, Pitch(), 1);
		Drag(400, 300, 0, 20, 30);
		Assert.Equal(handler.yMinLimit, Pitch(), 1);
	}

	[Fact]
	public void FlyThroughFollowsTheCurvePausesAtItsIndexAndGivesTheCameraBack()
	{
		BuildJob();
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
