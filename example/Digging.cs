// Digging and dumping in the sandbox (job 13): the bucket, a closed box, dents the terrain kept from the
// boot (a grid under the machine, 20 wide); the digging and dropping managers come on once the level is
// loaded (LoadOnRunTime). The bucket dumps when opened past 45 degrees: into the truck on the machine's
// left (the cab swung 90 degrees to the left, the boom raised), whose pile grows one of three shapes a
// dump and is full at the third, or anywhere else on the ground, where it makes a pile that grows with
// each dump on it. The pile models stand on their z axis, as the ground piles are turned. What the GUI
// does not draw (the dirt in the bucket, the drop, the truck's pile, the scoops, the deepest dent and
// the ground pile) is said when it changes.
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
		new GameObject("LoadOnRunTime").AddComponent<LoadOnRunTime>().diggingMngr = digging;

		TruckDirtPileManager truck = Box("Truck", new Vector3(0, 1, -6), new Vector3(5, 2, 3), false, true).AddComponent<TruckDirtPileManager>();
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

		// The level's ground is the piles' ground; their shapes wait below it.
		GroundDirtPileManager piles = new GameObject("GroundPiles").AddComponent<GroundDirtPileManager>();
		GameObject.Find("Ground").transform.parent = piles.transform;
		piles.DirtPiles = new[] { Mound(null, "GroundPile", new Vector3(0, -50, 0), 1, 0.5f, true), Mound(null, "GroundPile2", new Vector3(0, -50, 0), 1.2f, 0.8f, true) };
		piles.MorphingSpeed = 2;
		piles.droppingManager = dropping;
		piles.bucketDropPosition = bucket.transform;
		piles.AllDropableColliders = new[] { truck.collider };

		SandboxTruckDroppingListener listener = managers.AddComponent<SandboxTruckDroppingListener>();
		listener.diggingManager = digging;
		listener.droppingManager = dropping;
		listener.truckDropManager = truck;
		GameObject success = new GameObject("TruckDropSuccess");
		success.SetActive(false);
		listener.OnSuccessfulTruckDrop = success.AddComponent<JobState>();
		// It ends itself, so the next dump starts it again, and the foreman praises once the dirt is in
		// the truck (after the full message, on the last).
		listener.OnSuccessfulTruckDrop.showMenu = true;
		listener.OnSuccessfulTruckDrop.selfDestroy = true;
		listener.OnSuccessfulTruckDrop.DestoryTime = 1.5f;
		listener.OnSuccessfulTruckDrop.EnableBeforeExit = new[] { Foreman("GoodScoopMessage", 30) };

		FieldInfo index = typeof(TruckDirtPileManager).GetField("index", BindingFlags.Instance | BindingFlags.NonPublic);
		Say(truck.gameObject, () => string.Format("Bucket holds {0:F1} dirt, {1}; truck pile {2}{3}, {4} scoops", digging.dirtAmount,
			dropping.dropping ? "dropping " + dropping.amountOfDirt.ToString("F1") : "not dropping", index.GetValue(truck), truck.alreadyfull ? " (full)" : "", listener.scoopId));
		Mesh grid = GameStateManager.Instance.DiggableObjects[0].GetComponent<MeshFilter>().sharedMesh;
		Say(piles.gameObject, () =>
		{
			float deepest = 0;
			foreach (Vector3 v in grid.vertices) deepest = Mathf.Min(deepest, v.y);
			GameObject pile = GameObject.Find("GroundPile(Clone)");
			return string.Format("Ground dug to {0:F1}; ground pile {1}", deepest, pile == null ? "none" : string.Format("at {0}, scale {1:F1}, height {2:F1}",
				pile.transform.position, pile.transform.localScale.x, pile.GetComponent<MeshFilter>().sharedMesh.vertices[4].z));
		});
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
