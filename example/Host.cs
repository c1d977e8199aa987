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
	Vector2 touchAt;
	Vector2 touchDelta;

	public Host()
	{
		Scenes.Register();
	}

	/// <summary>Boots at scene 0 and runs until the menu shows, listing each new screen on the way.</summary>
	public List<string> Start()
	{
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
		if (releasing) Input.touches = new[] { new Touch { position = touchAt, deltaPosition = touchDelta, phase = TouchPhase.Ended, deltaTime = Time.deltaTime } };
		else if (began) Input.touches = new[] { new Touch { position = touchAt, phase = TouchPhase.Began } };
		else if (touching) Input.touches = new[] { new Touch { position = touchAt, deltaPosition = touchDelta, deltaTime = Time.deltaTime, phase = touchDelta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved } };
		else Input.touches = new Touch[0];
		Player.Step();
		if (releasing) { releasing = false; touching = false; }
		began = false;
		touchDelta = Vector2.zero;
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
				float[] p = Numbers(rest);
				Vector2 at = new Vector2(p[0], p[1]);
				if (touching) touchDelta = at - touchAt;
				else began = true;
				touching = true;
				touchAt = at;
				Frame();
				break;
			case "release":
				// Lifted where it was, or (release x y) moved there in the same frame, as a flick.
				float[] last = Numbers(rest);
				if (last.Length == 2) { touchDelta = new Vector2(last[0], last[1]) - touchAt; touchAt = new Vector2(last[0], last[1]); }
				releasing = true;
				Frame();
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
