// The sandbox (job 13, build index 14), built plainly on the job level; its diggable terrain is the one
// kept from the boot. Five portal cylinders stand ahead of the machine in a row, each locked until its key
// is bought in the shop or touched with the bucket; driving into an open one teleports the machine to its
// puzzle area, where its meteor (or, once collected, its green flag) teleports it back to the exit. Past
// the exit lie the medallion coins; a medallion run drives the course of a gold and a bronze coin.
using UnityEngine;

public static partial class Scenes
{
	public static PuzzleManager Puzzles;
	public static MedallionCoins Medallions;

	static void BuildSandbox()
	{
		SwitchCamera cameras = Job.switchCamera;
		GestureBasedCameraHandler gestures = cameras.InnerCamera.GetComponent<GestureBasedCameraHandler>();
		// The body is on layer 13, which the portals, keys, meteors and coins answer to; so is the bucket.
		Excavator.gameObject.layer = Excavator.GetComponent<ExcavatorDriver>().Bucket.rotateObjHost.gameObject.layer = 13;

		// The copy of the machine for the teleport cut-scene: its meshes paired by name with the machine's.
		MoveToExcavator move = new GameObject("MovementExcavator_CLONE").AddComponent<MoveToExcavator>();
		Renderer body = null;
		foreach (MeshRenderer r in Excavator.GetComponentsInChildren<MeshRenderer>())
			if (r.transform.parent == Excavator)
			{
				Mesh mesh = Grid(2, 1, 0);
				mesh.name = r.name;
				r.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
				Transform copy = Part(move.transform, r.name, r.transform.localPosition, typeof(MeshFilter), typeof(MeshRenderer));
				copy.GetComponent<MeshFilter>().sharedMesh = mesh;
				copy.renderer.sharedMaterial = r.sharedMaterial;
				if (r.name == "Body") body = r;
			}
		move.dest = Excavator;
		move.sourceFollowCamPosition = Part(move.transform, "FollowCam", Vector3.zero);
		move.sourceConstFollowCamPosition = Part(move.transform, "ResetFollowCam", Vector3.zero);
		move.destFollowCamPosition = cameras.FollowCamTransform;
		move.destConstFollowCamPosition = cameras.ResetFollowCam;
		move.sourceCameraParent = move.sourceCameraTarget = move.transform;
		move.destCameraParent = move.destCameraTarget = Excavator;

		// The shop: keys in a scroll view over the screen, two skin toggles, the foreman's refusals.
		Gui.rcShopArea = Gui.viewArea = new Rect(0, 0, 1024, 768);
		Gui.ShopSkin1.type = Gui.ShopSkin2.type = GUIItemData.Type.Toggle;
		Gui.ChuckMsgOnSkinLocked = Foreman("SkinLockedMessage", 95);
		Puzzles = Add<PuzzleManager>("PuzzleManager");
		Puzzles.ChukMsgOnNotEnoughSC = Foreman("NotEnoughCreditsMessage", 93);
		Puzzles.puzzlesData = new PuzzleManager.PuzzleData[5];
		Puzzles.objects = new PuzzleManager.PuzzleObjects[5];
		Job.puzzleManager = Puzzles;

		Transform exit = Part(null, "PuzzleExit", new Vector3(0, 0, 40));
		GameObject locked = Foreman("LockedMessage", 92), allCollected = new GameObject("AllMeteorsCollected");
		allCollected.SetActive(false);
		int[] hints = { 85, 86, 87, 89, 90 };
		for (int i = 0; i < 5; i++)
		{
			GameObject cylinder = Box("Puzzle" + (i + 1), new Vector3(-9, 2, -25 * i), new Vector3(3, 4, 6), false, true);
			cylinder.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Portal" };
			Vector3 area = new Vector3(150, 0, -100 + 50 * i);
			OnPuzzleBoundary portal = cylinder.AddComponent<OnPuzzleBoundary>();
			Fill(portal);
			portal.puzzleId = i;
			portal.ChukMsgOnLockedPuzzle = locked;
			portal.MeteorEnableState = Foreman("Puzzle" + (i + 1) + "Message", hints[i]);
			portal.target_MoveToPosition = Part(null, "PuzzleEntry" + (i + 1), area);
			portal.excavatorAnimation = move;

			OnKeyCollection key = Box("Key" + (i + 1), new Vector3(20, 1, -25 * i), Vector3.one * 2, true, true).AddComponent<OnKeyCollection>();
			Fill(key);
			key.myPuzzle = cylinder;
			key.puzzleKey = i;
			key.puzzleUnlockedText = new GameObject("PuzzleUnlocked");
			key.puzzleUnlockedText.SetActive(false);

			Puzzles.puzzlesData[i] = new PuzzleManager.PuzzleData { PuzzleKey = key, keyPrice = 500 * (i + 1) };
			Puzzles.puzzlesData[i].Collectable = Pickup("Meteor" + (i + 1), area + new Vector3(-14, 1, 0), cylinder, i, exit, move, allCollected).gameObject;
			Puzzles.puzzlesData[i].GreenFlag = Pickup("GreenFlag" + (i + 1), area + new Vector3(-14, 1, 0), cylinder, i, exit, move, allCollected).gameObject;
			Puzzles.puzzlesData[i].Collectable.GetComponent<OnCollectable>().meteor = Puzzles.puzzlesData[i].GreenFlag.GetComponent<OnCollectable>().flag = true;
			Puzzles.objects[i] = new PuzzleManager.PuzzleObjects { dynamicParentObject = Part(null, "Pieces" + (i + 1), area + new Vector3(-6, 0, 8)) };
			Part(Puzzles.objects[i].dynamicParentObject, "Container", new Vector3(0, 0.5f, 0), typeof(Rigidbody), typeof(BoxCollider));
		}

		SandboxChecklist checklist = Add<SandboxChecklist>("SandboxChecklist", false);
		checklist.rcAchievementsArea = new Rect(100, 100, 800, 300);
		checklist.lableRect = new Rect(0, 0, 500, 40);
		checklist.yMargin = 10;
		checklist.CheckxDistance = 520;
		checklist.CheckWidth = checklist.CheckHeight = 40;
		checklist.ActiveMeteor = new Texture[5];
		checklist.InactiveMeteor = new Texture[5];
		for (int i = 0; i < 5; i++)
		{
			checklist.ActiveMeteor[i] = new Texture2D { name = "Ticked" };
			checklist.InactiveMeteor[i] = new Texture2D { name = "Unticked" };
		}
		Gui.sandboxCheckListWindow = checklist;

		// The medallion run: its own camera, music and course (a gold and a bronze coin, then the
		// finish), and at the end the banner that fades out.
		GameObject camera = new GameObject("MedallionCamera", typeof(Camera)), effect = new GameObject("MedallionEffect");
		camera.SetActive(false);
		OnMedallionStart start = Add<OnMedallionStart>("MedallionStart", false);
		OnMedallionEnd end = Add<OnMedallionEnd>("MedallionEnd", false);
		GameObject gold = Coin("GoldCoin", new Vector3(-15, 1, -170), OnCoinCollection.CollectionType.Coin_Gold, new GameObject[0]);
		GameObject bronze = Coin("BronzeCoin", new Vector3(-30, 1, -170), OnCoinCollection.CollectionType.Coin_Bronze, new GameObject[0]);
		CollectableObject finish = Box("MedallionFinish", new Vector3(-45, 1, -170), new Vector3(1, 4, 6), true, false).AddComponent<CollectableObject>();
		Fill(finish);
		finish.CollidingObjectTag = "Excavator";
		finish.OnCollectionEnableObject = new[] { end.gameObject };
		MedallionFlash banner = Add<MedallionFlash>("MedallionBanner", false);
		banner.TextRect = new Rect(312, 300, 400, 80);
		banner.TextIndex = 1;
		AutoDisable fade = banner.gameObject.AddComponent<AutoDisable>();
		fade.numberOfTimes = 1;
		fade.time = 3;

		start.MedallionCamera = end.MedallionCamera = camera;
		start.MedallionEffect = end.MedallionEffect = effect;
		start.backGroundAudioSource = end.backGroundAudioSource = Job.backgroundMusic.GetComponent<AudioSource>();
		start.backgroundAudioClip = new AudioClip { name = "MedallionMusic" };
		end.backgroundAudioClip = new AudioClip { name = "SandboxMusic" };
		start.ExcavatorPosition = Part(null, "MedallionCourse", new Vector3(0, 0, -170));
		start.EnableGameObjects = new[] { gold, bronze, finish.gameObject };
		start.DisableGameObjects = new[] { end.gameObject };
		end.MedallionCameraEffectParent = new GameObject("MedallionRig").transform;
		end.EnableGameObjects = new[] { banner.gameObject };
		end.DisableGameObjects = new[] { start.gameObject, gold, bronze, finish.gameObject };

		Medallions = new GameObject("MedallionCoins").AddComponent<MedallionCoins>();
		Medallions.MedallionInGameCoins = new GameObject[3];
		Medallions.medallionData = new MedallionCoins.MedallionLocationData[3];
		for (int i = 0; i < 3; i++)
		{
			Medallions.MedallionInGameCoins[i] = Coin("MedallionCoin" + (i + 1), Vector3.zero, OnCoinCollection.CollectionType.Coin_Medallion1 + i, new[] { start.gameObject });
			Medallions.medallionData[i] = new MedallionCoins.MedallionLocationData { MedallionCoinPos = Part(null, "MedallionSpot" + (i + 1), new Vector3(-12 * (i + 1), 1, 40)), Exc_Pos = exit };
		}

		// What is not drawn: which portals are open, whom the camera follows, what the machine wears, the
		// medallion drive, the all-collected state, and which keys the shop draws in their bought look.
		Say(Puzzles.gameObject, () =>
		{
			string open = "";
			foreach (PuzzleManager.PuzzleData p in Puzzles.puzzlesData) if (p.PuzzleKey.myPuzzle.collider.isTrigger) open += " " + p.PuzzleKey.myPuzzle.name;
			return string.Format("Open portals:{0}; camera follows {1}; machine wears {2}; medallion drive {3}{4}", open == "" ? " none" : open, gestures.target.name,
				body.sharedMaterial.name, Excavator.GetComponent<ExcavatorMovement>().MedallionDrive ? "on" : "off", allCollected.activeSelf ? "; all meteors collected" : "");
		});
		GUIItemData[] keys = { Gui.ShopKey1, Gui.ShopKey2, Gui.ShopKey3, Gui.ShopKey4, Gui.ShopKey5 };
		Say(Puzzles.gameObject, () =>
		{
			string bought = "";
			for (int i = 0; i < 5; i++) if (keys[i].canBeDisabled) bought += " " + (i + 1);
			return Gui.showSandboxShopMenu && !Gui.enableGUI ? "Shop shows as bought:" + (bought == "" ? " none" : bought) : "Shop closed";
		});
	}

	/// <summary>A box collider at a spot, a trigger or solid, active or not.</summary>
	static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger, bool active)
	{
		GameObject box = new GameObject(name, typeof(BoxCollider));
		box.transform.position = at;
		((BoxCollider)box.collider).size = size;
		box.collider.isTrigger = trigger;
		box.SetActive(active);
		return box;
	}

	/// <summary>A meteor or green flag in a puzzle area, off until the puzzle shows it, that teleports the machine to the exit.</summary>
	static OnCollectable Pickup(string name, Vector3 at, GameObject cylinder, int puzzle, Transform exit, MoveToExcavator move, GameObject allCollected)
	{
		OnCollectable pickup = Box(name, at, Vector3.one * 2, true, false).AddComponent<OnCollectable>();
		Fill(pickup);
		pickup.puzzleId = puzzle;
		pickup.Cylinder = cylinder;
		pickup.target_MoveToPosition = exit;
		pickup.excavatorAnimation = move;
		pickup.AllMeteorCollectedState = allCollected;
		return pickup;
	}

	static GameObject Coin(string name, Vector3 at, OnCoinCollection.CollectionType type, GameObject[] enable)
	{
		OnCoinCollection coin = Box(name, at, Vector3.one * 2, true, false).AddComponent<OnCoinCollection>();
		Fill(coin);
		coin.collectionType = type;
		coin.OnCollectionEnable = enable;
		return coin.gameObject;
	}
}
