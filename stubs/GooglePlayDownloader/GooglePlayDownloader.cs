// A plain stand-in for the Google Play expansion-file (OBB) plugin: the expansion folder is the one
// that the OBB_EXPANSION_PATH setting names, and the store's download cannot be had here.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>The expansion folder, or null when that storage is absent.</summary>
	public static string GetExpansionFilePath()
	{
		string path = Environment.GetEnvironmentVariable("OBB_EXPANSION_PATH");
		return string.IsNullOrEmpty(path) || !Directory.Exists(path) ? null : path;
	}

	/// <summary>The main expansion file (main.*.obb) in that folder, else null.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null || !Directory.Exists(expansionFilePath))
			return null;
		string[] found = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return found.Length > 0 ? found[0] : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: the store's download cannot be had here; nothing was started.");
	}
}
