// The scenes after the sandbox, which only the editor opens (the typed `open <index>`): the storybook
// with its three pages and end object, the end screens (FinalGUI, FinalGUI1, LastJob), and the
// developer scenes: the code lock with its four colliders, the ball thrower, the screen size, the
// screen shots, the pose copy, the transform check and the camera that looks at its target.
using System;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	public const int Storybook = 15, EndScreen = 16, ShortEndScreen = 17, LastJobScreen = 18, CodeLock = 19, BallThrower = 20, SizePrint = 21,
		ScreenShots = 22, PoseCopy = 23, TransformCheck = 24, CameraView = 25;

	static void RegisterExtras()
	{
		Player.Scenes[Storybook] = BuildStorybook;
		Player.Scenes[EndScreen] = () => Add<FinalGUI>("FinalGUI").nextLevel = Menu;
		Player.Scenes[ShortEndScreen] = () => Add<FinalGUI1>("FinalGUI1").nextLevel = Menu;
		Player.Scenes[LastJobScreen] = () => Add<LastJob>("LastJob").mainLevel = Menu;
		Player.Scenes[CodeLock] = BuildCodeLock;
		Player.Scenes[BallThrower] = BuildMouseFire;
		Player.Scenes[SizePrint] = () => Add<ScreenSize>("ScreenSize");
		Player.Scenes[ScreenShots] = () => Add<ScreenShot>("ScreenShot").folder = Path.Combine(Path.GetTempPath(), "ScreenShotFolder");
		Player.Scenes[PoseCopy] = BuildExperiment;
		Player.Scenes[TransformCheck] = () =>
		{
			CheckTransform check = Add<CheckTransform>("CheckTransform");
			check.tr = Part(null, "Checked", new Vector3(3, 1, 2));
			check.tr.rotation = Quaternion.Euler(0, 45, 0);
			Say(check.gameObject, () => "Checked at " + check.position + ", turned " + check.rotation.eulerAngles);
		};
		Player.Scenes[CameraView] = () =>
		{
			InsideCameraView view = NewCamera().gameObject.AddComponent<InsideCameraView>();
			view.target = Part(null, "Target", new Vector3(10, 0, 10));
			Say(view.gameObject, () => "Camera turned " + view.transform.eulerAngles);
		};
	}

	/// <summary>A camera at the origin, looking along z.</summary>
	static Camera NewCamera()
	{
		return Part(null, "Camera", Vector3.zero, typeof(Camera)).camera;
	}

	/// <summary>Three pages that curl open and shut, a camera that moves onto the book at the first page, and the end object shown after the last.</summary>
	static void BuildStorybook()
	{
		GameObject end = new GameObject("End");
		end.SetActive(false);
		SceneGUI book = Add<SceneGUI>("Book");
		book.pages = new PageCurl[3];
		for (int i = 0; i < 3; i++)
		{
			Transform page = Part(null, "Page" + i, Vector3.zero, typeof(MeshFilter));
			page.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 1) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
			book.pages[i] = page.gameObject.AddComponent<PageCurl>();
			Fill(book.pages[i]);
			book.pages[i].pageAnimationPoints = new[]
			{
				new PageCurl.PageAnimationPoints { time = 0.5f, theta = 60, apex = -1, speed = 1, easePowerTheta = 1 },
				new PageCurl.PageAnimationPoints { time = 1, theta = 30, apex = -2, speed = 1, easePowerTheta = 1 },
				new PageCurl.PageAnimationPoints { time = 1, theta = 10, apex = -3, speed = 1, easePowerTheta = 1 },
			};
			book.pages[i].pageClosedPosition = new Vector3(-1, 0, 0);
		}
		book.endSceneObject = end;
		book.currentCamera = NewCamera();
		book.toCaameraPosition = new Vector3(0, 5, -3);
		book.toCaameraRotation = new Vector3(60, 0, 0);
		book.fromFOV = 60;
		book.toFOV = 40;
		book.Speed = 2;
		Say(end, () => string.Format("Pages {0}; camera {1}; end object {2}", string.Join(", ", Array.ConvertAll(book.pages, p => p.t <= 0 ? "shut" : p.t >= 1 ? "open" : "turning")),
			book.currentCamera.fieldOfView == book.toFOV ? "on the book" : "away", end.activeSelf ? "shown" : "hidden"));
	}

	/// <summary>The code lock: a camera and four colliders in front of it, at x 200, 400, 600 and 800 across the middle of the screen.</summary>
	static void BuildCodeLock()
	{
		Camera camera = NewCamera();
		Code code = camera.gameObject.AddComponent<Code>();
		code.colliders = new Collider[4];
		for (int i = 0; i < 4; i++)
		{
			Ray ray = camera.ScreenPointToRay(new Vector3(200 + 200 * i, 384, 0));
			code.colliders[i] = Part(null, "Colour" + i, ray.origin + ray.direction * 10, typeof(BoxCollider)).collider;
		}
	}

	/// <summary>The ball thrower: a camera, and a ball prefab kept out of the way below.</summary>
	static void BuildMouseFire()
	{
		TestMouseFire fire = NewCamera().gameObject.AddComponent<TestMouseFire>();
		fire.ballprefab = Part(null, "Ball", new Vector3(0, -100, 0), typeof(SphereCollider), typeof(Rigidbody)).gameObject;
		fire.delayToDestroy = 1;
		Say(fire.gameObject, () => fire.lastBall == null ? "No ball" : "A ball moving along " + fire.lastBall.rigidbody.velocity.normalized);
	}

	/// <summary>An arm of two meshes, and a `dest` arm whose meshes share their names, posed otherwise.</summary>
	static void BuildExperiment()
	{
		Experiment copy = Add<Experiment>("Experiment");
		copy.dest = Part(null, "Dest", new Vector3(5, 0, 0));
		foreach (string name in new[] { "Boom", "Stick" })
		{
			Transform own = Part(copy.transform, name, Vector3.zero, typeof(MeshFilter));
			Transform dest = Part(copy.dest, name, new Vector3(name.Length, 2, 0), typeof(MeshFilter));
			dest.rotation = Quaternion.Euler(0, 0, 10 * name.Length);
			own.GetComponent<MeshFilter>().sharedMesh = dest.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
			Say(own.gameObject, () => string.Format("{0} at {1}, turned {2}", own.name, own.position, own.eulerAngles));
		}
	}
}
