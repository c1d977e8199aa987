/*
 * Builds a small digging level in code and checks how the bucket dents a grid, how its dirt is
 * counted, and how dumps land in the truck or on the ground. The constructor registers BuildLevel
 * as scene 90 and boots it. BuildLevel wires the managers together and keeps them in fields for
 * the tests to read. Dig and Dump set the bucket's position and joint directly and run the host
 * between moves so the components react. A second class boots a two-triangle mesh to check the
 * normals that DeformableMesh works out.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A level with a diggable grid (under the ground piles' manager, so it is their ground), the
/// excavator's bucket on its joint, a truck with two pile shapes, and the digging, dropping and
/// scoop-counting managers, wired as a scene would.
/// </summary>
public class DiggingTests : GameTest
{
	const int Level = 90;
	Transform bucket;
	ExcavatorDriver driver;
	Mesh ground;
	DiggingManager digging;
	DroppingManager dropping;
	TruckDirtPileManager truck;
	GameObject notEnough, truckFull, successState;
	DroppingListener listener;
	SandboxTruckDroppingListener sandbox;

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts on a freshly built level.
	/// </summary>
	public DiggingTests()
	{
		Player.Scenes[Level] = BuildLevel;
		host.Boot(Level, Level);
	}

	void BuildLevel()
	{
		GameStateManager manager = new GameObject("GameStateManager").AddComponent<GameStateManager>();
		// The bucket is a 1.2 cube, 0.6 from its centre to its underside, which Dig uses to place
		// the underside at a chosen depth.
		bucket = Shape("Bucket", Scenes.Cube(1.2f), new Vector3(0, 3, 0)).transform;
		MeshCollider bucketCollider = bucket.gameObject.AddComponent<MeshCollider>();
		driver = new GameObject("Excavator").AddComponent<ExcavatorDriver>();
		driver.enabled = false; // the test moves the bucket itself
		driver.Bucket.rotateObjHost = bucket.gameObject.AddComponent<RotateObjects>();
		// Dump opens and closes the bucket with a single Rotate call each, so the joint is given a
		// very high speed.
		driver.Bucket.rotateObjHost.Speed = 10000;
		manager.driver = driver;

		GameObject managers = new GameObject("Managers");
		digging = managers.AddComponent<DiggingManager>();
		dropping = managers.AddComponent<DroppingManager>();
		dropping.diggingManager = digging;

		GameObject messages = new GameObject("Messages");
		messages.SetActive(false); // that they are switched on is checked; they are not run
		notEnough = Child(messages, "NotEnough");
		truckFull = Child(messages, "TruckFull");
		successState = Child(messages, "Success");

		truck = Shape("Truck", null, new Vector3(10, 0, 0)).AddComponent<TruckDirtPileManager>();
		truck.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		// Pile 0 is expected to morph to the height of the second, hidden shape (1) on the second
		// dump, which is also when TruckFull shows.
		truck.DirtPiles = new[] { Pile(truck.transform, 0.5f), Pile(truck.transform, 1f) };
		truck.DirtPiles[1].gameObject.SetActive(false);
		truck.MorphingSpeed = 5;
		truck.droppingManager = dropping;
		truck.bucketDropPosition = bucket;
		truck.notEnoughDirtMessage = notEnough.AddComponent<ChuksMessageScript>();
		truck.truckFullMessage = truckFull.AddComponent<ChuksMessageScript>();

		GroundDirtPileManager piles = new GameObject("GroundPiles").AddComponent<GroundDirtPileManager>();
		piles.DirtPiles = new[] { Pile(null, 0.5f), Pile(null, 1f) };
		piles.MorphingSpeed = 5;
		piles.droppingManager = dropping;
		piles.bucketDropPosition = bucket;
		piles.AllDropableColliders = new Collider[] { truck.collider };
		// A 13 by 13 grid at 0.5 spacing; its middle point, index 6 × 13 + 6, lies at the origin
		// under the bucket.
		GameObject grid = Shape("Grid", Scenes.Grid(13, 0.5f, 0), Vector3.zero);
		grid.transform.parent = piles.transform;
		grid.AddComponent<MeshCollider>();
		DeformableMesh diggable = grid.AddComponent<DeformableMesh>();
		diggable.DeformationCollider = bucketCollider;
		diggable.DeformationCenter = bucket;
		manager.DiggableObjects = new[] { diggable };

		listener = managers.AddComponent<DroppingListener>();
		listener.diggingManager = digging;
		listener.truckDropManager = truck;
		sandbox = managers.AddComponent<SandboxTruckDroppingListener>();
		sandbox.diggingManager = digging;
		sandbox.droppingManager = dropping;
		sandbox.truckDropManager = truck;
		sandbox.OnSuccessfulTruckDrop = successState.AddComponent<JobState>();
	}

	[Fact]
	public void DiggingDentsTheGroundUnderTheBucketAndFillsIt()
	{
		ground = GameObject.Find("Grid").GetComponent<MeshFilter>().sharedMesh;
		Dig(0, 0, -0.4f);
		// The nine grid points inside the bucket go down to its underside, 0.4 each.
		Assert.Equal(-0.4f, ground.vertices[6 * 13 + 6].y, 3);
		Assert.Equal(-0.4f, ground.vertices[5 * 13 + 7].y, 3);
		Assert.Equal(0f, ground.vertices[6 * 13 + 8].y, 3);
		// The dirt is the sum of the nine points' drops: 9 × 0.4 = 3.6 (a 0.1 dig gives 0.9).
		Assert.Equal(3.6f, digging.dirtAmount, 3);
		// A corner of the dent now sits on sloped faces, so its normal leans but still points up.
		Vector3 corner = ground.normals[5 * 13 + 5];
		Assert.True(corner.y > 0 && corner.y < 0.99f, corner.ToString());
		RaycastHit hit;
		Assert.True(GameObject.Find("Grid").collider.Raycast(new Ray(new Vector3(0, 5, 0), Vector3.down), out hit, 10));
		// A ray hit at -0.4 shows that the collider follows the dented mesh, not just the drawn
		// one.
		Assert.Equal(-0.4f, hit.point.y, 3);
	}

	[Fact]
	public void EachDumpIntoTheTruckGrowsItsPileOneShapeAndTheLastSaysFull()
	{
		Mesh pile = truck.DirtPiles[0].GetComponent<MeshFilter>().sharedMesh;
		Dig(0, 0, -0.4f);
		Dump(10, 0);
		Assert.Equal(Vector3.one, truck.DirtPiles[0].localScale);
		Assert.Equal(0.5f, pile.vertices[0].y, 3);
		Assert.False(truckFull.activeSelf);

		// This dig is away from the first dent, so the bucket cuts nine fresh points.
		Dig(-1.5f, -1.5f, -0.4f);
		Dump(10, 0);
		Assert.Equal(1f, pile.vertices[0].y, 3);
		Assert.True(truckFull.activeSelf);
		Assert.False(dropping.dropping);

		// A dump on the full truck ends too, and the pile stays as it is.
		Dig(1.5f, 1.5f, -0.4f);
		Dump(10, 0);
		Assert.False(dropping.dropping);
		Assert.Equal(-1f, digging.dirtAmount);
		Assert.Equal(1f, pile.vertices[0].y, 3);
	}

	[Fact]
	public void ASmallScoopShowsNotEnoughAndMakesNoPile()
	{
		Dig(0, 0, -0.1f);
		Assert.Equal(0.9f, digging.dirtAmount, 3);
		Dump(10, 0);
		Assert.True(notEnough.activeSelf);
		Assert.Equal(Vector3.zero, truck.DirtPiles[0].localScale);
		Assert.False(dropping.dropping);
		// The listener counts only dumps that reach the truck, so a scoop too small for it leaves
		// the count at 0, as do ground dumps below.
		Assert.Equal(0, listener.scoopId);
	}

	[Fact]
	public void ADumpOnTheGroundMakesAPileAndASecondOneMorphsIt()
	{
		Dig(0, 0, -0.4f);
		Dump(2, 2);
		Transform pile = GameObject.Find("Pile(Clone)").transform;
		Assert.Equal(0.7f, pile.localScale.x, 3);
		// The copied pile lands under the bucket's drop point, at ground level.
		Assert.Equal(new Vector3(2, 0, 2), pile.position);
		Assert.Equal(0.5f, pile.GetComponent<MeshFilter>().sharedMesh.vertices[0].y, 3);

		Dig(-1.5f, -1.5f, -0.4f);
		Dump(2, 2);
		Assert.Equal(1f, pile.GetComponent<MeshFilter>().sharedMesh.vertices[0].y, 3);
		Assert.Equal(0.1f, pile.position.y, 3);
		Assert.False(dropping.dropping);
		Assert.Equal(0, listener.scoopId);
	}

	[Fact]
	public void EachDumpIntoTheTruckCountsOneScoop()
	{
		Dig(0, 0, -0.4f);
		Dump(10, 0);
		Assert.Equal(1, listener.scoopId);
		Assert.Equal(1, sandbox.scoopId);
		// The sandbox listener switches on its success state, a JobState on the inactive Messages
		// branch.
		Assert.True(successState.activeSelf);
		Dig(-1.5f, -1.5f, -0.4f);
		Dump(10, 0);
		Assert.Equal(2, listener.scoopId);
		Assert.Equal(2, sandbox.scoopId);
	}

	// Lowers the bucket until its underside is at that depth, then lifts it out.
	void Dig(float x, float z, float depth)
	{
		// With the cube's half height of 0.6, Dig(0, 0, -0.4f) puts the centre at 0.2 and the
		// underside at -0.4.
		bucket.position = new Vector3(x, depth + 0.6f, z);
		host.Run(0.1f);
		bucket.position = new Vector3(x, 3, z);
		host.Run(0.1f);
	}

	// Opens the bucket above that point, waits for the drop to be shown, then closes it.
	void Dump(float x, float z)
	{
		bucket.position = new Vector3(x, 3, z);
		driver.Bucket.direction = 1;
		driver.Bucket.Rotate();
		host.Run(3);
		driver.Bucket.direction = -1;
		driver.Bucket.Rotate();
		host.Run(0.1f);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.SetActive(false);
		return g;
	}

	static GameObject Shape(string name, Mesh mesh, Vector3 position)
	{
		GameObject g = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
		g.GetComponent<MeshFilter>().sharedMesh = mesh;
		g.transform.position = position;
		return g;
	}

	// A pile shape: a 2x2 grid at that height with a box that catches later drops.
	static Transform Pile(Transform parent, float height)
	{
		// Placed well below the grid so the shapes stay clear of the ground and the bucket.
		GameObject g = Shape("Pile", Scenes.Grid(2, 1, height), new Vector3(0, -50, 0));
		g.AddComponent<BoxCollider>().size = Vector3.one * 2;
		if (parent != null) g.transform.parent = parent;
		return g.transform;
	}
}

/// <summary>
/// Vertex 0 lies only on the flat triangle (0, 2, 1), whose normal (2 − 0) × (1 − 0) is up. Vertex
/// 3 lies only on (1, 2, 3), whose normal is (−1, 0, 1) × (0, 1, 1) = (−1, 1, −1). Vertices 1 and 2
/// lie on both triangles, so each gets the normalized sum of the two normals.
/// </summary>
public class DeformableMeshNormalsTests : GameTest
{
	[Fact]
	public void ManualNormalsAverageTheFacesThatEachVertexOfATwoTriangleMeshBelongsTo()
	{
		Mesh mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 1, 1) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
		GameObject ground = null;
		Player.Scenes[91] = () =>
		{
			ground = new GameObject("Ground", typeof(MeshFilter), typeof(MeshCollider));
			ground.GetComponent<MeshFilter>().sharedMesh = mesh;
			ground.AddComponent<DeformableMesh>();
		};
		host.Boot(91, 91);
		Assert.True(ground.GetComponent<DeformableMesh>().created);
		Vector3[] normals = ground.GetComponent<MeshFilter>().sharedMesh.normals;
		Vector3 flat = Vector3.up, slope = new Vector3(-1, 1, -1).normalized;
		Assert.True(normals[0] == flat && normals[3] == slope);
		Assert.True(normals[1] == (flat + slope).normalized && normals[2] == (flat + slope).normalized);
	}
}
