using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew on its own PlayerPrefs file, on a desktop platform, with web
/// requests sent to a closed port on this machine.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly Host host = new Host();

	protected GameTest()
	{
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(folder, "PlayerPrefs.json"));
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		Application.platform = RuntimePlatform.LinuxPlayer;
		Scenes.BuildForGooglePlay = false;
	}

	protected string Run(params string[] commands)
	{
		string last = "";
		foreach (string command in commands) last = string.Join("\n", host.Execute(command));
		return last;
	}

	/// <summary>Makes a profile in the menu's profile panel and selects it.</summary>
	protected ProfileData Profile(string name = "Ann")
	{
		Run("click SetProfile", "click CreateNew", "type " + name, "click Done", "click SelectProfile");
		return GameStateManager.Instance.profileManager.GetCurrentProfile();
	}

	protected static int Count(string text, string part)
	{
		return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}
}
