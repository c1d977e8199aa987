// The host program's side of the engine stand-in: boots the scenes, runs frames, feeds the typed
// commands to Input and the GUI, and reports what the GUI drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Host
{
	bool touching;
	bool began;
	bool releasing;
	Vector2[] touchAt = new Vector2[0];
	Vector2[] touchDelta = new Vector2[0];

	public Host()
	{
		Scenes.Register();
	}

	/// <summary>
	/// Boots at scene 0 and runs until the menu shows, listing each new screen on the way. The command
	/// line may name the platform booted on (--platform Android) and make this a Google Play build (--google-play).
	/// </summary>
	public List<string> Start(params string[] args)
	{
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--platform" && i + 1 < args.Length) Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]);
			else if (args[i] == "--google-play") Scenes.BuildForGooglePlay = true;
			else Console.WriteLine("unknown argument: " + args[i]);
		return Boot(0, Scenes.Menu);
	}

	public List<string> Boot(int level, int untilLevel)
	{
		List<string> shown = new List<string>();
		string last = null;
		NewProcess();
		Player.Boot(level);
		for (int frame = 0; frame < 3000 && (Application.loadedLevel != untilLevel || frame < 10); frame++)
		{
			Frame();
			string now = string.Join("\n", Drawn());
			if (now.Length > 0 && now != last) shown.AddRange(Drawn());
			last = now;
		}
		Run(0.2f);
		if (string.Join("\n", Drawn()) != last) shown.AddRange(Drawn());
		return shown;
	}

	/// <summary>The game's static state starts anew, as when the program is started again.</summary>
	static void NewProcess()
	{
		GameStateManager.created = false;
		ChuksMessageScript.count = 0;
		foreach (string name in new[] { "m_Instance", "quitting" })
		{
			System.Reflection.FieldInfo f = typeof(MonoSingleton<GameStateManager>).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
		}
	}

	public void Frame()
	{
		Touch[] touches = new Touch[touching ? touchAt.Length : 0];
		for (int i = 0; i < touches.Length; i++)
			touches[i] = new Touch { position = touchAt[i], deltaPosition = touchDelta[i], deltaTime = Time.deltaTime,
				phase = releasing ? TouchPhase.Ended : began ? TouchPhase.Began : touchDelta[i] == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved };
		Input.touches = touches;
		Player.Step();
		if (releasing) { releasing = false; touching = false; }
		began = false;
		touchDelta = new Vector2[touchAt.Length];
	}

	public void Run(float seconds)
	{
		float end = Time.time + seconds;
		for (int i = 0; i < 100000 && (Time.timeScale > 0 ? Time.time < end : i < seconds / Player.FrameStep); i++) Frame();
	}

	public List<string> Execute(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : "";
		List<string> output = new List<string>();
		switch (words[0])
		{
			case "click":
				if (!GUI.Click(rest)) output.Add("nothing drew " + rest);
				Run(0.1f);
				break;
			case "type":
				GUI.Type(rest);
				Run(0.1f);
				break;
			case "tilt":
				float[] t = Numbers(rest);
				Input.acceleration = new Vector3(t[0], t[1], t[2]);
				Run(0.1f);
				break;
			case "touch":
				// One or two fingers (touch x1 y1 x2 y2) put down, or moved when as many are down.
				Vector2[] at = Points(rest);
				if (!touching || at.Length != touchAt.Length) { began = true; touchAt = at; touchDelta = new Vector2[at.Length]; }
				else Moved(at);
				touching = true;
				Frame();
				break;
			case "release":
				// Lifted where they were, or (release x y ...) moved there in the same frame, as a flick.
				Vector2[] last = Points(rest);
				if (last.Length > 0 && last.Length == touchAt.Length) Moved(last);
				releasing = true;
				Frame();
				break;
			case "mouse":
				// The mouse moved to x y; with "press" its button goes down there for one frame, which is also a GUI click there.
				bool press = rest.EndsWith(" press");
				float[] m = Numbers(press ? rest.Substring(0, rest.Length - 6) : rest);
				Input.mousePosition = new Vector3(m[0], m[1], 0);
				Input.mouseDown = press;
				if (press) GUI.ClickAt(new Vector2(m[0], Screen.height - m[1]));
				Frame();
				Input.mouseDown = false;
				break;
			case "open":
				// Any scene by build index, loaded in the running game (its GameStateManager stays), as the editor opens and plays it.
				Application.LoadLevel(int.Parse(rest));
				Run(0.3f);
				break;
			case "wait":
				Run(Numbers(rest)[0]);
				break;
			case "platform":
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), rest);
				Run(0.1f);
				break;
			default:
				output.Add("unknown command: " + command);
				return output;
		}
		output.AddRange(Drawn());
		return output;
	}

	public void Quit()
	{
		Player.Quit();
	}

	/// <summary>The fingers moved to the points given, one for each finger down.</summary>
	void Moved(Vector2[] to)
	{
		for (int i = 0; i < to.Length; i++) touchDelta[i] = to[i] - touchAt[i];
		touchAt = to;
	}

	/// <summary>The x y pairs in the text, in pixels from the bottom left.</summary>
	static Vector2[] Points(string text)
	{
		float[] n = Numbers(text);
		Vector2[] points = new Vector2[n.Length / 2];
		for (int i = 0; i < points.Length; i++) points[i] = new Vector2(n[2 * i], n[2 * i + 1]);
		return points;
	}

	static float[] Numbers(string text)
	{
		string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float[] n = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++) n[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return n;
	}

	/// <summary>What the GUI drew in the last frame, one control a line.</summary>
	public static List<string> Drawn()
	{
		List<string> lines = new List<string>();
		foreach (GUI.Record r in GUI.Drawn)
			lines.Add(r.kind + (r.kind == "Toggle" ? (r.on ? " [x] " : " [ ] ") : ": ") + r.text);
		return lines;
	}
}
