/*
 * Plays the sandbox level through its shop, a portal puzzle, the checklist and a medallion run,
 * then checks both the in-memory profile and the PlayerPrefs keys saved under the profile name.
 * Each test boots through Sandbox, which can seed and save the current profile's credits before
 * clicking into the level. DriveUntil tilts forward on Android until a condition holds, and
 * RunUntil only steps frames. Shows searches the text drawn in the last frame.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The sandbox as the example builds it: the shop's portal keys and skins, a puzzle entered through its
/// portal and left through its meteor, the checklist, and a medallion run.
/// </summary>
public class SandboxTests : GameTest
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }
	/// <summary>
	/// Read again on every use, so after Sandbox restarts the host this returns the profile loaded
	/// by that boot.
	/// </summary>
	static ProfileData Current { get { return Game.profileManager.GetCurrentProfile(); } }

	/// <summary>Boots (making Ann with these credits, unless she is there already) and plays the sandbox.</summary>
	void Sandbox(int credits = -1)
	{
		host.Start();
		// With the default of -1, no profile is made and the saved credits are left alone, which
		// lets a second boot check what the first one saved.
		if (credits >= 0)
		{
			Profile();
			Current.totalScoopCredits = credits;
			// Saved as well as set, so PlayerPrefs agrees with memory before the level loads.
			Current.SaveTotalSC();
		}
		Run("click Play", "click Sandbox", "wait 6");
	}

	/// <summary>Drives forward on a device until the condition holds.</summary>
	void DriveUntil(Func<bool> done)
	{
		// Android makes the tilt count as driving input. After the loop the device is laid flat at
		// (0, 0, -1), so later steps do not keep driving.
		Application.platform = RuntimePlatform.Android;
		Run("tilt 0 0.6 -0.8");
		// The 1500-frame cap makes an unmet condition end in a failed assertion rather than an
		// endless loop.
		for (int i = 0; i < 1500 && !done(); i++) host.Frame();
		Input.acceleration = new Vector3(0, 0, -1);
	}

	void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1500 && !done(); i++) host.Frame();
	}

	static bool Shows(string text)
	{
		// Joining with newlines lets one expected string such as "Button: $500\nButton: $1000"
		// match consecutive drawn entries.
		return string.Join("\n", Host.Drawn()).Contains(text);
	}

	[Fact]
	public void TheShopSellsAPortalKeyThatUnlocksItsPuzzleAndStaysBoughtAfterARestart()
	{
		Sandbox(1000);
		Assert.Contains("Button: $500\nButton: $1000\nButton: $1500\nButton: $2000\nButton: $2500", Run("click shopButton"));
		// With 1000 credits the first key costs 500 and leaves 500, saved under AnnSC. AnnPK0
		// becomes 1, and puzzle 0's collider turns into a trigger.
		Run("click $500");
		Assert.Equal(500, Current.totalScoopCredits);
		Assert.Equal(500, PlayerPrefs.GetInt("AnnSC"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnnPK0"));
		Assert.True(Scenes.Puzzles.puzzlesData[0].PuzzleKey.myPuzzle.collider.isTrigger);
		Assert.True(Scenes.Gui.ShopKey1.canBeDisabled && !Scenes.Gui.enableGUI);

		// Booting again without credits checks that the key stays bought. Clicking $500 again
		// still leaves 500 credits, so the key is not charged twice.
		Sandbox();
		Assert.True(Scenes.Puzzles.puzzlesData[0].PuzzleKey.myPuzzle.collider.isTrigger);
		Assert.Contains("Label: 500", Run("click shopButton", "click $500", "click ShopBackButton"));
		Assert.True(Scenes.Gui.ShopKey1.canBeDisabled);
		Assert.Equal(500, Current.totalScoopCredits);
	}

	[Fact]
	public void AKeyTakesItsPriceFromEnoughCreditsElseTheForemanSaysSoAndNothingIsTaken()
	{
		Sandbox(500);
		// Exactly 500 credits buys key 0 and leaves 0. The $1000 key then fails: AnnPK1 stays 0
		// and puzzle 1's collider stays solid.
		Run("click shopButton", "click $500");
		Assert.Equal(0, Current.totalScoopCredits);
		Assert.Contains("Label: Not enough Scoop Credits.", Run("click $1000", "wait 1"));
		Assert.Equal(0, PlayerPrefs.GetInt("AnnSC"));
		Assert.Equal(0, PlayerPrefs.GetInt("AnnPK1"));
		Assert.False(Scenes.Puzzles.puzzlesData[1].PuzzleKey.myPuzzle.collider.isTrigger);
		Assert.False(Scenes.Gui.showSandboxShopMenu || Game.IsPaused());
	}

	[Fact]
	public void TheBlackSkinIsLockedUntilAllFiveMeteorsAreCollectedAndThenDressesTheMachine()
	{
		Sandbox(0);
		// Indexes 1 to 4 are set and 0 is not, so four of the five meteors are held.
		for (int i = 1; i < 5; i++) Current.collectables[i] = 1;
		Assert.Contains("Label: Skin Locked", Run("click shopButton", "click ShopSkin2", "wait 1"));
		Assert.False(Scenes.Gui.showSandboxShopMenu);
		Assert.Equal(0, Current.currentSkin);
		Current.collectables[0] = 1;
		// The wait lets the locked message pass before the shop is opened again.
		Run("wait 4", "click shopButton", "click ShopSkin2");
		Assert.Equal((int)ObjectSkinType.BLACK, PlayerPrefs.GetInt("AnnCS"));
		Assert.Same(Scenes.Job.skins[1].mainSkin, GameObject.Find("Body").renderer.sharedMaterial);
		Assert.Same(Scenes.Job.skins[1].tracks, GameObject.Find("LeftTracks").renderer.sharedMaterial);
	}

	[Fact]
	public void ABucketOnAKeyOpensAPortalWhoseCutSceneLeadsToTheMeteorThatTheChecklistThenTicks()
	{
		Sandbox(0);
		PuzzleManager.PuzzleData puzzle = Scenes.Puzzles.puzzlesData[0];
		GestureBasedCameraHandler camera = Game.switchCamera.cameraHandler;
		// The key is not yet bought, so driving in only draws "Locked!", with no pause and no
		// camera switch.
		DriveUntil(() => Shows("Label: Locked!"));
		Assert.True(!Game.IsPaused() && camera.target == Scenes.Excavator);
		Scenes.Job.ResetExcavatorPositionRotation();
		Run("wait 3");

		// Placing the key on the bucket collects it within one frame: the key is hidden, the
		// collider becomes a trigger and AnnPK0 is saved.
		puzzle.PuzzleKey.transform.position = Game.driver.Bucket.rotateObjHost.transform.position;
		host.Frame();
		Assert.True(!puzzle.PuzzleKey.gameObject.activeSelf && puzzle.PuzzleKey.myPuzzle.collider.isTrigger);
		Assert.Equal(1, PlayerPrefs.GetInt("AnnPK0"));
		Transform container = Scenes.Puzzles.objects[0].dynamicPuzzleObjs[1], follow = Game.switchCamera.FollowCamTransform;
		Vector3 place = container.position;
		container.position += new Vector3(3, 0, 0);

		// The portal swaps the camera onto a clone of the machine and pauses the game, while the
		// follow camera keeps its rotation.
		DriveUntil(() => camera.target != Scenes.Excavator);
		Assert.Equal("MovementExcavator_CLONE", camera.target.name);
		Assert.Equal(follow.rotation, Game.switchCamera.FollowCamTransform.rotation);
		Assert.True(Game.IsPaused());
		RunUntil(() => Shows("Label: Saddle Up Ranger"));
		Assert.Equal(new Vector3(150, 0, -100), Scenes.Excavator.position);
		Assert.True(Vector3.Distance(place, container.position) < 0.01f);
		Assert.True(puzzle.Collectable.activeSelf && !puzzle.GreenFlag.activeSelf);
		RunUntil(() => camera.target == Scenes.Excavator);
		Run("wait 1");
		Assert.True(!Game.IsPaused() && !Game.HoldPosition());

		// Collecting the meteor leaves the machine at (0, 0, 40) and saves AnnMC0.
		DriveUntil(() => !puzzle.Collectable.activeSelf);
		Assert.Equal(new Vector3(0, 0, 40), Scenes.Excavator.position);
		Assert.Equal(1, PlayerPrefs.GetInt("AnnMC0"));
		Assert.True(puzzle.PuzzleKey.myPuzzle.collider.isTrigger && !Game.IsPaused());
		// The first checklist entry is ticked and the second is not. Opening the checklist pauses
		// the game, and BackButton resumes it.
		Assert.Contains("Texture: Ticked\nLabel: Hopscotch\nTexture: Unticked\nLabel: Walk the Plank", Run("click SandboxChecklistButton"));
		Assert.True(Game.IsPaused());
		Assert.Contains("Button: pauseButton", Run("click BackButton"));
		Assert.False(Game.IsPaused());
	}

	[Fact]
	public void TheCutScenesCopyGivesEachPartItsEffectWhateverTheMachinesChildOrder()
	{
		// The machine lists its body after its tracks, the copy before them.
		Action build = Player.Scenes[Scenes.Sandbox];
		MoveToExcavator move = null;
		Player.Scenes[Scenes.Sandbox] = () =>
		{
			build();
			// Setting the parent to null and back puts Body last among the machine's children.
			foreach (Transform part in Scenes.Excavator) if (part.name == "Body") { part.parent = null; part.parent = Scenes.Excavator; }
			// Found after the build, so the test can inspect the copy's children once the sandbox
			// is running.
			move = (MoveToExcavator)UnityEngine.Object.FindObjectOfType(typeof(MoveToExcavator));
		};
		Sandbox(0);
		foreach (Transform copy in move.transform)
			if (copy.GetComponent<MeshFilter>() != null) Assert.NotNull(copy.GetComponent<TeleportEffect>());
	}

	[Fact]
	public void AMedallionRunWithAGoldAndABronzeCoinPaysThirtyCreditsAndShowsTheBanner()
	{
		Sandbox(100);
		Scenes.Excavator.position = new Vector3(0, 0, 40);
		// Starting at (0, 0, 40) and driving on ends in the pause that opens the medallion run.
		DriveUntil(() => Game.IsPaused());
		int medallion = Game.curMedallionId;
		AudioSource music = Scenes.Job.backgroundMusic.GetComponent<AudioSource>();
		RunUntil(() => music.clip != null && music.isPlaying);
		Assert.True(music.clip.name == "MedallionMusic" && Game.excavatorMovement.MedallionDrive);
		RunUntil(() => Shows("Label: Medallion Level Complete!"));
		// A gold and a bronze coin add 30 credits, so 100 becomes 130. The run's completion and
		// score are saved under keys carrying its id.
		Assert.Contains("Label: Medallion Level Complete!\n+$30", string.Join("\n", Host.Drawn()));
		Assert.Equal(130, Current.totalScoopCredits);
		Assert.Equal(130, PlayerPrefs.GetInt("AnnSC"));
		Assert.Equal(1, PlayerPrefs.GetInt("AnnJD" + medallion + "MC"));
		Assert.Equal(30, PlayerPrefs.GetInt("AnnJD" + medallion + "MSC"));
		Assert.True(Vector3.Distance(new Vector3(0, 0, 40), Scenes.Excavator.position) < 0.1f);
		Assert.False(Game.excavatorMovement.MedallionDrive || Game.IsPaused());
		Assert.True(Game.switchCamera.InnerCamera.gameObject.activeSelf);
	}

	[Fact]
	public void EachProfilesMedallionsReadTheirOwnKeysAfterTheProfilesReload()
	{
		host.Start();
		Run("click SetProfile", "click CreateNew", "type Ann", "click Done", "click CreateNew", "type Bob", "click Done", "click Ann", "click SelectProfile");
		// Only Ann's first medallion is marked done, and this happens before the restart that
		// loads Bob.
		PlayerPrefs.SetInt("AnnJD0MC", 1);
		host.Start();
		Run("click SetProfile", "click Bob", "click SelectProfile", "click Play", "click Sandbox", "wait 1");
		// Bob's first coin still shows, so Ann's key did not leak into his profile.
		Assert.True(Scenes.Medallions.MedallionInGameCoins[0].activeSelf);
		MedallionData anns = Game.profileManager.profiles[0].medallionData[0];
		anns.Load();
		Assert.Equal(1, anns.MedallionCompleted);

		// With Bob's first medallion done, the two coins left never share a spot, however often the coins are placed again.
		PlayerPrefs.SetInt("BobJD0MC", 1);
		GameObject[] coins = Scenes.Medallions.MedallionInGameCoins;
		for (int i = 0; i < 30; i++)
		{
			Scenes.Medallions.enabled = false;
			// Turning the component off and on places the coins again. Doing this 30 times checks
			// that coins 1 and 2 never overlap.
			Scenes.Medallions.enabled = true;
			Assert.NotEqual(coins[1].transform.position, coins[2].transform.position);
		}
	}
}
