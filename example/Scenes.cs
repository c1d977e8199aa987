// The scenes, built plainly by the host in place of Unity's scene files: for each build index the
// objects that the game's code expects there, with the serialized values a scene would hold.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public const int Obb = 0, Splash = 1, Menu = 2, Terrain = 3, FirstJob = 4, Tutorial = 13, Sandbox = 14;
	/// <summary>The loader's buildForGooglePlay, as a Google Play build sets it.</summary>
	public static bool BuildForGooglePlay;

	public static void Register()
	{
		Player.Scenes[Obb] = () => Add<DownloadObbFromGooglePlay>("Loader").buildForGooglePlay = BuildForGooglePlay;
		Player.Scenes[Splash] = BuildSplash;
		Player.Scenes[Terrain] = BuildTerrain;
		Player.Scenes[Menu] = BuildMenu;
		for (int level = FirstJob; level <= Sandbox; level++) Player.Scenes[level] = BuildJobLevel;
		RegisterExtras();
	}

	static void BuildSplash()
	{
		GameStateManager manager = Add<GameStateManager>("GameStateManager");
		manager.propertyID = "UA-0";
		manager.bundleID = "example.bundle";
		manager.appName = "Example";
		manager.appVersion = "1.0";
		SplashSceen splash = Add<SplashSceen>("Splash");
		splash.fromScale = new Vector3(0.5f, 0.5f, 0.5f);
		splash.toScale = Vector3.one;
		splash.Speed1 = 1f;
		splash.text.speed = 2f;
		splash.text.data.type = GUIItemData.Type.Label;
		splash.text.data.rect = new Rect(560, 700, 100, 40);
		splash.text.data.content.text = "";
		splash.loading.type = GUIItemData.Type.Label;
		splash.nextLevel = Terrain;
	}

	static void BuildTerrain()
	{
		AssignTerrainParentToGameStatemManager assign = Add<AssignTerrainParentToGameStatemManager>("TerrainAssigner");
		assign.TerrainParent = new GameObject("Terrain");
		assign.nextLevel = Menu;
		GameObject ground = new GameObject("DiggableGround", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		ground.transform.parent = assign.TerrainParent.transform;
		ground.GetComponent<MeshFilter>().sharedMesh = Grid(21, 1f, 0);
		assign.DiggableMeshes = new[] { ground.AddComponent<DeformableMesh>() };
	}

	/// <summary>n x n points, step apart, centred on the origin at height y, faces up.</summary>
	public static Mesh Grid(int n, float step, float y)
	{
		Vector3[] v = new Vector3[n * n];
		int[] t = new int[(n - 1) * (n - 1) * 6];
		for (int i = 0; i < v.Length; i++)
			v[i] = new Vector3((i % n - (n - 1) / 2f) * step, y, (i / n - (n - 1) / 2f) * step);
		for (int q = 0, k = 0; q < v.Length; q++)
			if (q % n < n - 1 && q / n < n - 1)
				foreach (int c in new[] { q, q + n, q + 1, q + 1, q + n, q + n + 1 })
					t[k++] = c;
		return new Mesh { vertices = v, triangles = t };
	}

	static void BuildMenu()
	{
		MainWindow main = Add<MainWindow>("MainWindow");
		main.achievementsWindow = Add<AchievementsWindow>("AchievementsWindow", false);
		main.levelSelectorWindow = Add<LevelSelectWindow>("LevelSelectWindow", false);
		main.optionsWindow = Add<OptionsWindow>("OptionsWindow", false);
		main.jobSelectionWindow = Add<JobSelectionWindow>("JobSelectionWindow", false);
		main.freeplaySelectionWindow = Add<FeePlayJobSelectionWindow>("FeePlayJobSelectionWindow", false);
		main.backgroundAudioSource = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
		main.rcTextField = new Rect(600, 350, 300, 40);
		main.rectScrollView = new Rect(600, 400, 400, 300);
		main.viewRect = new Rect(0, 0, 380, 300);
		main.lableRect = new Rect(0, 0, 300, 40);
		main.yMargin = 10;
		main.achievementsWindow.MainMenuObject = main.gameObject;
		main.achievementsWindow.rcAchievementsArea = new Rect(100, 100, 800, 600);
		main.achievementsWindow.lableRect = new Rect(0, 0, 600, 25);
		main.achievementsWindow.CheckWidth = main.achievementsWindow.CheckHeight = 20;
		main.achievementsWindow.CheckxDistance = 620;

		LevelSelectWindow level = main.levelSelectorWindow;
		level.jobWindow = main.jobSelectionWindow;
		level.freeplayJobWindow = main.freeplaySelectionWindow;
		level.mainWindowObj = main;
		level.tutorialScene = Tutorial;
		level.sandboxScene = Sandbox;
		main.jobSelectionWindow.levelSelectWindow = level;
		main.jobSelectionWindow.backgroundMusic = main.backgroundAudioSource;
		for (int i = 0; i < 6; i++) main.jobSelectionWindow.jobScene[i] = FirstJob + i;
		FeePlayJobSelectionWindow free = main.freeplaySelectionWindow;
		free.levelWindow = level;
		free.Bonus1Index = FirstJob + 6;
		free.Bonus2Index = FirstJob + 7;
		free.Bonus3Index = FirstJob + 8;
		free.toutorialLevelIndex = Tutorial;
		free.SandboxIndex = Sandbox;

		OptionsWindow options = main.optionsWindow;
		options.MainMenuObject = main.gameObject;
		options.backGroundAudioSource = main.backgroundAudioSource;
		CalibrationWindow calibration = Calibration(options, main.gameObject);
		Callibrate hold = calibration.CalliberateObject.GetComponent<Callibrate>();

		// What is heard, and the indicator's light, are not drawn, so the host says them when they change.
		GameStateManager game = GameStateManager.Instance;
		Say(main.gameObject, () => string.Format("Music volume {0:F1}, sounds {1:F1}", main.backgroundAudioSource.volume, game.audio.volume));
		Say(hold.gameObject, () => "Light " + (hold.obj.light.color == Color.green ? "green" : "white"));
		Say(calibration.gameObject, () => "Tilt reference " + game.Acceleration + ", taken to " + game.calibrationMatrix.MultiplyVector(game.Acceleration.normalized));
	}

	/// <summary>
	/// The options' toggles, sliders and page buttons, and its calibration window with its hold-still screen (its camera, and the indicator whose
	/// light turns green while the tilt holds still); leaving either enables `exit`.
	/// </summary>
	public static CalibrationWindow Calibration(OptionsWindow options, GameObject exit)
	{
		options.SAE.type = options.ISO.type = options.CheckBoxAdvanceControls.type = GUIItemData.Type.Toggle;
		options.rcSoundFXSlider = new Rect(300, 300, 400, 30);
		options.rcMusicFXSlider = new Rect(300, 350, 400, 30);
		options.rcEngineFXSlider = new Rect(300, 400, 400, 30);
		options.HelpImageBackButon.type = options.HelpImageNextButon.type = options.HelpImageISOBackButon.type = options.CreditImageBackButon.type = GUIItemData.Type.Button;
		CalibrationWindow calibration = Add<CalibrationWindow>("CalibrationWindow", false);
		calibration.OptionsWindow = options.gameObject;
		options.CalliberationWindow = calibration.gameObject;
		Callibrate hold = Add<Callibrate>("Callibrate", false);
		new GameObject("CalibrationCamera", typeof(Camera)).transform.parent = hold.transform;
		hold.obj = new GameObject("Indicator", typeof(Light)).transform;
		hold.obj.parent = hold.transform;
		hold.CalibrationBackgroundData.Image = new Texture2D { name = "HoldStill" };
		calibration.CalliberateObject = hold.gameObject;
		calibration.EnableOnExit = new[] { exit };
		hold.enableOnExit = new[] { exit };
		return calibration;
	}

	/// <summary>Prints the state each time it changes after a frame, for as long as the owner lasts.</summary>
	static void Say(GameObject owner, Func<string> state)
	{
		string was = state();
		Action say = null;
		say = () =>
		{
			if (owner == null) Player.AfterFrame -= say;
			else if (state() != was) Console.WriteLine(was = state());
		};
		Player.AfterFrame += say;
	}

	/// <summary>A root object with the component, its serialized data given plainly (see Fill).</summary>
	public static T Add<T>(string name, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		T component = go.AddComponent<T>();
		Fill(component);
		go.SetActive(active);
		return component;
	}

	/// <summary>
	/// Gives a component what a scene would: each GUIItemData labelled with its field name and its
	/// own rect (a Button unless its name says image, background or label), blank placeholder art
	/// and sound, and an AudioSource with a clip on its object.
	/// </summary>
	public static void Fill(Component component)
	{
		int slot = 0;
		if (component.GetComponent<AudioSource>() == null) component.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "click" };
		Fill(component, component, ref slot, 0);
	}

	static void Fill(object target, Component owner, ref int slot, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				object value = f.GetValue(target);
				if (value is GUIItemData) Label((GUIItemData)value, f.Name, slot++);
				else if (value is GUIItemData[])
				{
					GUIItemData[] items = (GUIItemData[])value;
					for (int i = 0; i < items.Length; i++) Label(items[i], f.Name + (i + 1), slot++);
				}
				else if (value == null && typeof(Texture).IsAssignableFrom(f.FieldType) || value == null && f.FieldType == typeof(AudioClip) || value == null && f.FieldType == typeof(Material))
				{
					UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
					art.name = f.Name;
					f.SetValue(target, art);
				}
				else if (value == null && f.FieldType == typeof(AudioSource)) f.SetValue(target, owner.GetComponent<AudioSource>());
				else if (value != null && depth < 2 && f.FieldType.IsSerializable && f.FieldType.IsClass && !(value is string) && !(value is IEnumerable) && f.FieldType.Namespace != "UnityEngine")
					Fill(value, owner, ref slot, depth + 1);
			}
	}

	static void Label(GUIItemData item, string name, int slot)
	{
		item.content.text = item.disabledContent.text = name;
		item.rect = new Rect(10 + slot % 5 * 200, 10 + slot / 5 * 45, 190, 40);
		item.ImageRect = new Rect(0, 0, 190, 40);
		string lower = name.ToLowerInvariant();
		item.type = lower.Contains("image") ? GUIItemData.Type.Image : lower.Contains("background") ? GUIItemData.Type.Box
			: lower.Contains("lable") || lower.Contains("label") || lower.Contains("message") ? GUIItemData.Type.Label : GUIItemData.Type.Button;
		if (item.type == GUIItemData.Type.Image && item.Image == null) item.Image = new Texture2D { name = name };
	}
}
