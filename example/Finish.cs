// The end of a job in the plain job level: collecting the last flag (in the digging jobs 1, 3 and 5,
// filling the truck or the ditch, see Digging.cs) starts the foreman's end message, which reports
// success (jobs 0-5: the success menu, whose Next opens the JobCompletionWindow payout sheet; TimeBonus
// reads the clock first) or shows the free-play result (bonus jobs 6-8; job 6 ends with the slalom,
// which earns Swervin the first time). Job 1 (the menu's Job 2) has two achievement watchers besides
// its digging ones, switched on by its AchievementManager while not yet earned: driving forward 1.5 s
// earns Spin That Track, and backing into the ramp behind the start earns Ramp Rider, each with its
// flash, banner and sound.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void BuildJobEnd()
	{
		ChukEndJobMessage end = Add<ChukEndJobMessage>("EndMessage", false);
		end.jobSuccess = Job.jobId < 6;
		GameObject timeBonus = Add<TimeBonus>("TimeBonus", false).gameObject;
		timeBonus.GetComponent<TimeBonus>().jobTimer = Job.timer;
		end.ChuksMessages = new[] { new ChuksMessageScript.ChuksMessage { chuksMessageIndex = Job.jobId < 6 ? new[] { 10, 19, 26, 30, 36, 41 }[Job.jobId] : 10, endPause = 1, EnableOnStart = end.jobSuccess ? new[] { timeBonus } : new GameObject[0], DisableOnStart = new GameObject[0], EnableOnEnd = new GameObject[0], DisableOnEnd = new GameObject[0] } };
		Job.Collectables[1].GetComponent<CollectableObject>().OnCollectionEnableObject = new[] { end.gameObject };
		if (!end.jobSuccess)
		{
			FreeplayComplete free = Add<FreeplayComplete>("FreeplayComplete", false);
			free.windowHeading = "Bonus Complete";
			end.ChuksMessages[0].EnableOnEnd = new[] { free.gameObject };
			if (Job.jobId != 6) return;
			OnSlolamComplete slalom = Add<OnSlolamComplete>("SlalomComplete", false);
			slalom.AchievementFlashUp = Earned(20)[0];
			slalom.BonusCompleteCheckPoint = free.gameObject;
			end.ChuksMessages[0].EnableOnEnd = new[] { slalom.gameObject, free.gameObject };
			return;
		}

		// The payout sheet, with the scene's values: the time tiers and this job's full time bonus and credits.
		JobCompletionWindow sheet = Add<JobCompletionWindow>("JobCompletionWindow", false);
		foreach (FieldInfo f in typeof(JobCompletionWindow).GetFields())
		{
			GUIItemData item = f.FieldType == typeof(TextLabel) ? ((TextLabel)f.GetValue(sheet)).data : f.GetValue(sheet) as GUIItemData;
			if (item == null || item.type != GUIItemData.Type.Button || f.Name == "JobScreen" || f.Name == "Restart" || f.Name == "NextJob" || f.Name == "BonusButton") continue;
			item.type = GUIItemData.Type.Label;
			item.content.text = f.Name;
		}
		sheet.gui = Gui;
		sheet.nextJob = Application.loadedLevel + 1;
		sheet.SecondsToCompare = new[] { 120, 240, 360 };
		JobData pay = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[Job.jobId];
		sheet.TotalTimeBonusSC = pay.LeadFoot_SC;
		sheet.TotalTimeBonusXP = pay.LeadFoot_XP;
		sheet.TotalJobScoopCredits = pay.JobCompletion_SC + pay.SafetyBonus_SC + pay.LeadFoot_SC;
		Gui.JobCompleteWindow = sheet.gameObject;
		Job.jobCompletionWIndow = sheet;
		if (Job.jobId != 1) return;

		Watcher(PerJobAchievement.CheckAchievement.Achivement_SpinThatTrack, 0);
		AchievementOnCollision ramp = Hazard<AchievementOnCollision>("Ramp", new Vector3(8, 1, 0), new Vector3(2, 2, 4), true);
		ramp.CollidingObjectTag = "Excavator";
		ramp.AchievementIndex = 2;
		ramp.EnableBeforeExit = Earned(2);
		Watch(2, ramp.gameObject);
	}

	/// <summary>A watcher of one of PerJobAchievement's checks, earning that achievement, under the level's achievement manager.</summary>
	static PerJobAchievement Watcher(PerJobAchievement.CheckAchievement check, int achievement)
	{
		PerJobAchievement watcher = Add<PerJobAchievement>(check.ToString().Substring(11), false);
		watcher.checkAchievement = check;
		watcher.AchievementIndex = achievement;
		watcher.EnableBeforeExit = Earned(achievement);
		Watch(achievement, watcher.gameObject);
		return watcher;
	}

	/// <summary>Puts a watcher, off, under the level's achievement manager (made with the first), which switches it on while its achievement is not yet earned.</summary>
	static void Watch(int achievement, GameObject watcher)
	{
		watcher.SetActive(false);
		GameObject manager = GameObject.Find("Achievements");
		if (manager == null)
		{
			manager = new GameObject("Achievements", typeof(AchievementManager));
			manager.GetComponent<AchievementManager>().JobAchievements = new GameObject[22];
		}
		AchievementManager achievements = manager.GetComponent<AchievementManager>();
		achievements.JobAchievements[achievement] = watcher;
		achievements.CheckJobSpecificAchievements = new List<int>(achievements.CheckJobSpecificAchievements) { achievement }.ToArray();
	}

	/// <summary>The green flash (off again after 2.5 s) and the fading banner that show an achievement earned.</summary>
	static GameObject[] Earned(int achievement)
	{
		AchievementFlash flash = Add<AchievementFlash>("AchievementFlash" + achievement, false);
		flash.ImageRect = new Rect(0, 0, 1024, 768);
		flash.color = Color.green;
		AutoDisable off = flash.gameObject.AddComponent<AutoDisable>();
		off.numberOfTimes = 1;
		off.time = 2.5f;
		ShowTaskText banner = Add<ShowTaskText>("Banner" + achievement, false);
		banner.TextIndex = 10 + achievement;
		return new[] { flash.gameObject, banner.gameObject };
	}
}
