/*
 * Checks the profile panel: creating, selecting, deleting and reloading profiles, each done by
 * clicking through the panel with Create, which returns what the panel drew.
 */
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	string Create(string name)
	{
		return Run("click CreateNew", "type " + name, "click Done");
	}


	[Fact]
	public void ProfilePanelCreatesSelectsAndComesBackAfterARestart()
	{
		host.Start();
		Run("click SetProfile");
		Create("Ann");
		string panel = Create("Bob");
		// The newly created profile is the one that gets ticked.
		Assert.Contains("Toggle [ ] Ann", panel);
		Assert.Contains("Toggle [x] Bob", panel);
		string menu = Run("click Ann", "click SelectProfile");
		Assert.Contains("Welcome Ann", menu);
		Assert.DoesNotContain("SelectProfile", menu);

		host.Quit();
		host.Start();
		// The selected profile is remembered across a restart.
		Assert.Contains("Welcome Ann", string.Join("\n", Host.Drawn()));
		panel = Run("click SetProfile");
		Assert.Contains("Toggle [x] Ann", panel);
		Assert.Contains("Toggle [ ] Bob", panel);
	}

	[Fact]
	public void DuplicateNamesEmptyNamesAndASixthProfileAddNothing()
	{
		host.Start();
		Run("click SetProfile");
		foreach (string name in new[] { "A1", "A2", "A3", "A4", "A5" }) Create(name);
		// An empty name closes the text field.
		Assert.DoesNotContain("TextField", Run("click CreateNew", "type ", "click Done"));
		Create("A1");
		string panel = Create("A6");
		// The panel holds at most five profiles, and a duplicate name adds nothing.
		Assert.Equal(5, Count(panel, "Toggle "));
		Assert.DoesNotContain("A6", panel);
	}

	[Fact]
	public void DeleteProfileRemovesTheCurrentOneAndItsSavedValues()
	{
		host.Start();
		Run("click SetProfile");
		Create("Ann");
		Create("Bob");
		GameStateManager.Instance.profileManager.GetCurrentProfile().totalXP = 700;
		GameStateManager.Instance.profileManager.GetCurrentProfile().SaveTotalXP();
		// Deletes the current profile, Bob, along with its saved XP.
		string panel = Run("click DeleteProfile");
		Assert.DoesNotContain("Bob", panel);
		Assert.Contains("Ann", panel);
		Assert.Equal(0, PlayerPrefs.GetInt("BobXP"));
		panel = Create("Bob");
		// A profile created again under the same name starts from 0 XP.
		Assert.Equal(0, GameStateManager.Instance.profileManager.GetCurrentProfile().totalXP);
		panel = Run("click DeleteAll");
		Assert.Equal(0, Count(panel, "Toggle "));
		host.Start();
		// With no profiles left, a restart opens on the welcome screen.
		Assert.Contains("Welcome To Scoop", string.Join("\n", Host.Drawn()));
	}

	[Fact]
	public void AReloadWithNoSavedCountLeavesNoProfileBehind()
	{
		host.Start();
		Run("click SetProfile");
		Create("Ann");
		Run("click SelectProfile");
		PlayerPrefs.DeleteKey("profileCount");
		// Without the saved count, the reload finds no profiles, even though Ann's other values
		// are still saved.
		Assert.Equal(0, Count(Run("click Play", "click BackButton", "click SetProfile"), "Toggle "));
		Assert.Empty(GameStateManager.Instance.profileManager.profiles);
	}
}
