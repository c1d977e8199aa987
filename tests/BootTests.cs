/*
 * Boots the game through the host and checks two things: the splash labels appear before the menu
 * scene loads, and the expansion-file loader only goes on to the menu on an Android platform once
 * a file exists in the folder named by OBB_EXPANSION_PATH.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootShowsTheSplashThenTheMainMenu()
	{
		string shown = string.Join("\n", host.Start());
		Assert.Contains("Label: Loading", shown);
		Assert.Contains("Label: ...", shown);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		string menu = string.Join("\n", Host.Drawn());
		Assert.Contains("Welcome To Scoop", menu);
		Assert.Contains("Button: SetProfile", menu);
	}

	[Fact]
	public void ObbLoaderGoesOnOnlyWithAnExpansionFileOnAndroid()
	{
		string expansion = Path.Combine(folder, "obb");
		Directory.CreateDirectory(expansion);
		Environment.SetEnvironmentVariable("OBB_EXPANSION_PATH", expansion);
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured so that the loader's messages can be read, and the finally
		// block restores it and clears the variable so that later tests see neither.
		Console.SetOut(log);
		try
		{
			host.Start("--google-play");
			Assert.Equal(Scenes.Obb, Application.loadedLevel);
			Assert.Contains("only on Android", log.ToString());

			host.Start("--platform", "Android", "--google-play");
			Assert.Equal(Scenes.Obb, Application.loadedLevel);
			Assert.Contains("cannot be had here", log.ToString());
			Assert.Contains("waiting: mainPath: ", log.ToString());

			File.WriteAllText(Path.Combine(expansion, "main.1.example.obb"), "data");
			host.Start("--platform", "Android", "--google-play");
			Assert.Equal(Scenes.Menu, Application.loadedLevel);
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("OBB_EXPANSION_PATH", null);
		}
	}
}
