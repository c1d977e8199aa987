// Digging and dumping in the sandbox (job 13) and in the digging jobs 1, 3 and 5: the bucket, a closed box,
// dents the terrain kept from the boot (a grid under the machine, 20 wide); the digging and dropping
// managers come on once the level is loaded (LoadOnRunTime). The bucket dumps when opened past 45 degrees:
// into the truck on the machine's left (the cab swung 90 degrees to the left, the boom raised), whose pile
// grows one of three shapes a dump and is full at the third, or (jobs 3 and 5, in place of the truck) into
// the ditch there, or anywhere else on the ground, where it makes a pile that grows with each dump on it.
// The pile models stand on their z axis, as the ground piles are turned. What the GUI does not draw (the
// dirt in the bucket, the drop, the truck's pile, the scoops, the deepest dent and the ground and ditch
// piles) is said when it changes.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static void BuildDigging()
	{
		GameObject bucket = Excavator.GetComponent<ExcavatorDriver>().Bucket.rotateObjHost.gameObject;
		MeshCollider blade = bucket.GetComponent<MeshCollider>();
		if (blade == null)
		{
			// The renderer gives the bounds the ground tests first.
			bucket.AddComponent<MeshFilter>().sharedMesh = Cube(1.2f);
			bucket.AddComponent<MeshRenderer>();
			blade = bucket.AddComponent<MeshCollider>();
		}
		foreach (DeformableMesh ground in GameStateManager.Instance.DiggableObjects)
		{
			ground.DeformationCollider = blade;
			ground.DeformationCenter = bucket.transform;
		}

		GameObject managers = new GameObject("DiggingManager");
		managers.SetActive(false);
		DiggingManager digging = managers.AddComponent<DiggingManager>();
		DroppingManager dropping = managers.AddComponent<DroppingManager>();
		dropping.diggingManager = digging;
		dropping.dumpingAngle = -45;
		GameObject loader = new GameObject("LoadOnRunTime");
		loader.AddComponent<LoadOnRunTime>().diggingMngr = digging;

		// Jobs 3 and 5 fill a ditch where the truck would stand: a pile manager whose ground is the ditch.
		TruckDirtPileManager truck = null;
		GroundDirtPileManager ditch = null;
		if (Job.jobId == 3 || Job.jobId == 5)
		{
			ditch = Box("Ditch", new Vector3(0, -0.5f, -6), new Vector3(6, 1, 4), true, true).AddComponent<GroundDirtPileManager>();
			ditch.DirtPiles = new[] { Mound(null, "DitchPile", new Vector3(0, -50, 0), 1, 0.5f, true), Mound(null, "DitchPile2", new Vector3(0, -50, 0), 1.2f, 0.8f, true) };
			ditch.MorphingSpeed = 2;
			ditch.droppingManager = dropping;
			ditch.bucketDropPosition = bucket.transform;
		}
		else
		{
			truck = Box("Truck", new Vector3(0, 1, -6), new Vector3(5, 2, 3), false, true).AddComponent<TruckDirtPileManager>();
			truck.DirtPiles = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				truck.DirtPiles[i] = Mound(truck.transform, "TruckPile" + (i + 1), new Vector3(0, 1, 0), 1 + 0.3f * i, 0.5f + 0.3f * i, false);
				truck.DirtPiles[i].gameObject.SetActive(i == 0);
			}
			truck.MorphingSpeed = 1;
			truck.droppingManager = dropping;
			truck.bucketDropPosition = bucket.transform;
			truck.notEnoughDirtMessage = Foreman("NotEnoughDirtMessage", 43).GetComponent<ChuksMessageScript>();
			truck.truckFullMessage = Foreman("TruckFullMessage", 102).GetComponent<ChuksMessageScript>();
		}

		// The level's ground is the piles' ground; their shapes wait below it.
		GroundDirtPileManager piles = new GameObject("GroundPiles").AddComponent<GroundDirtPileManager>();
		GameObject.Find("Ground").transform.parent = piles.transform;
		piles.DirtPiles = new[] { Mound(null, "GroundPile", new Vector3(0, -50, 0), 1, 0.5f, true), Mound(null, "GroundPile2", new Vector3(0, -50, 0), 1.2f, 0.8f, true) };
		piles.MorphingSpeed = 2;
		piles.droppingManager = dropping;
		piles.bucketDropPosition = bucket.transform;
		piles.AllDropableColliders = new[] { truck != null ? truck.collider : ditch.collider };

		FieldInfo index = typeof(TruckDirtPileManager).GetField("index", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<int> scoops = Job.jobId == 13 ? SandboxScoops(managers, digging, dropping, truck) : BuildDiggingJob(loader, digging, truck, ditch, piles);
		Say(managers, () => string.Format("Bucket holds {0:F1} dirt, {1}; {2}, {3} scoops", digging.dirtAmount, dropping.dropping ? "dropping " + dropping.amountOfDirt.ToString("F1") : "not dropping",
			truck != null ? "truck pile " + index.GetValue(truck) + (truck.alreadyfull ? " (full)" : "") : "ditch pile " + Pile("DitchPile"), scoops()));
		Mesh grid = GameStateManager.Instance.DiggableObjects[0].GetComponent<MeshFilter>().sharedMesh;
		Say(piles.gameObject, () =>
		{
			float deepest = 0;
			foreach (Vector3 v in grid.vertices) deepest = Mathf.Min(deepest, v.y);
			return string.Format("Ground dug to {0:F1}; ground pile {1}", deepest, Pile("GroundPile"));
		});
	}

	/// <summary>The sandbox counts its truck's scoops; the foreman praises each once the dirt is in the truck (after the full message, on the last).</summary>
	static Func<int> SandboxScoops(GameObject managers, DiggingManager digging, DroppingManager dropping, TruckDirtPileManager truck)
	{
		SandboxTruckDroppingListener listener = managers.AddComponent<SandboxTruckDroppingListener>();
		listener.diggingManager = digging;
		listener.droppingManager = dropping;
		listener.truckDropManager = truck;
		listener.OnSuccessfulTruckDrop = Passing("TruckDropSuccess", 1.5f);
		listener.OnSuccessfulTruckDrop.EnableBeforeExit = new[] { Foreman("GoodScoopMessage", 30) };
		return () => listener.scoopId;
	}

	/// <summary>
	/// A digging job: the foreman's opening (or a restart) starts the digging in place of the first flag. The
	/// job's scoop counter saves a checkpoint at each good dump, a step of the progress bar, and at the third
	/// (the truck or the ditch full) ends the task and then the job, as the last flag would. Dirt dumped on
	/// the ground brings the foreman's two warnings and then fails the job. The digging watchers sit here.
	/// </summary>
	static Func<int> BuildDiggingJob(GameObject loader, DiggingManager digging, TruckDirtPileManager truck, GroundDirtPileManager ditch, GroundDirtPileManager ground)
	{
		loader.SetActive(false);
		ChuksMessageScript opening = Job.startState.GetComponent<JobState>().EnableOnStart[0].GetComponent<ChuksMessageScript>();
		// Job 1's foreman goes on to say the task: "Dig the dirt from right here and fill up this Dump Truck".
		opening.ChuksMessages = Job.jobId == 1 ? new[] { Message(11), Message(12, loader) } : new[] { Message(0, loader) };
		Job.restartState.GetComponent<JobState>().EnableOnStart[0] = loader;
		Job.numberOfIncrements = 3;
		// A job hides the kept terrain as it starts (JobSpecifics shows it only in the sandbox); here it is the
		// ground to dig, so it comes back at once.
		Action show = null;
		show = () => { Player.AfterFrame -= show; GameStateManager.Instance.EnableSandBoxTerrain(true); };
		Player.AfterFrame += show;

		DroppingListener listener = digging.gameObject.AddComponent<DroppingListener>();
		listener.diggingManager = digging;
		listener.truckDropManager = truck;
		listener.LDitchDropManager = ditch;
		listener.totalScoops = 3;
		listener.OnGoodScoopDrop = Passing("GoodScoopDrop", 2).gameObject;
		listener.OnGoodScoopDrop.AddComponent<SaveCheckPointOnGoodScoopDrop>().updateProgress = true;
		SaveCheckPointOnTaskComplete complete = Add<SaveCheckPointOnTaskComplete>("TaskComplete", false);
		complete.updateProgress = complete.showMenuBar = true;
		complete.DestroyDelay = 1;
		complete.EnableBeforeExit = Job.Collectables[1].GetComponent<CollectableObject>().OnCollectionEnableObject;
		listener.OnTaskComplete = complete.gameObject;
		Job.Collectables = new Transform[0];

		ground.digginJobFailObject = Add<JobFailed>("DiggingJobFailed", false);
		ground.digginJobFailObject.disableTime = 1;
		ground.dropOnGroundCounter = Add<IncrementalEnable>("DropOnGroundCounter", false);
		int[] warnings = Job.jobId == 1 ? new[] { 17, 18 } : new[] { 28, 29 };
		ground.dropOnGroundCounter.enableIncrementally = new[] { Foreman("GroundDropWarning", warnings[0]), Foreman("GroundDropStrikeTwo", warnings[1]), ground.digginJobFailObject.gameObject };

		// PerJobAchievement's digging checks by their enum value, and their achievements: Can ya dig it? (5),
		// Solid Dump (6), Big Tipper (7), Ridin'Dirty (10), Fire In the Hole (11), Ditchin' Out (16).
		int[] achievements = { 0, 5, 6, 7, 10, 11, 0, 16 };
		foreach (int check in truck != null ? new[] { 1, 2, 3, 4 } : new[] { 1, 4, 5, 7 })
			Watcher((PerJobAchievement.CheckAchievement)check, achievements[check]).droppingListener = listener;
		GameStateManager game = GameStateManager.Instance;
		Say(listener.gameObject, () => string.Format("Checkpoint {0} at {1}, progress {2} of {3}", game.lastCheckPoint, game.jobCheckPointData == null ? "none" : game.jobCheckPointData.position.ToString(), Gui.progressBar.nCount, Job.numberOfIncrements));
		return () => listener.scoopId;
	}

	/// <summary>A stage, off, that keeps the menu bar and ends itself after that long, so the next dump starts it again.</summary>
	static JobState Passing(string name, float time)
	{
		JobState state = new GameObject(name).AddComponent<JobState>();
		state.gameObject.SetActive(false);
		state.showMenu = state.selfDestroy = true;
		state.DestoryTime = time;
		return state;
	}

	/// <summary>Where the first copy of that pile model is, its scale and height, or none.</summary>
	static string Pile(string name)
	{
		GameObject pile = GameObject.Find(name + "(Clone)");
		return pile == null ? "none" : string.Format("at {0}, scale {1:F1}, height {2:F1}", pile.transform.position, pile.transform.localScale.x, pile.GetComponent<MeshFilter>().sharedMesh.vertices[4].z);
	}

	/// <summary>A closed cube of that size around the origin, faces out.</summary>
	public static Mesh Cube(float size)
	{
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++)
			v[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f) * size;
		return new Mesh { vertices = v, triangles = new[] { 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5, 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6 } };
	}

	/// <summary>A dirt pile: a four-sided mound that wide and high along its z, turned up; on the ground with a box that catches later drops.</summary>
	static Transform Mound(Transform parent, string name, Vector3 at, float width, float height, bool ground)
	{
		Transform pile = Part(parent, name, at, typeof(MeshFilter), typeof(MeshRenderer));
		pile.rotation = Quaternion.Euler(-90, 0, 0);
		float w = width / 2;
		pile.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-w, -w, 0), new Vector3(w, -w, 0), new Vector3(w, w, 0), new Vector3(-w, w, 0), new Vector3(0, 0, height) },
			triangles = new[] { 0, 4, 1, 1, 4, 2, 2, 4, 3, 3, 4, 0 } };
		if (ground) pile.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 2);
		return pile;
	}
}
