using UnityEngine;

/// <summary>
/// A diggable ground mesh: owns the DeformMesh that the bucket's collider dents while enabled.
/// </summary>
public class DeformableMesh : MonoBehaviour
{
	//The bucket that dents this mesh, and the point it digs around
	public MeshCollider DeformationCollider;
	public Transform DeformationCenter;
	public bool created;
	public DeformMesh deformMesh { get; private set; }

	void Start()
	{
		deformMesh = new DeformMesh();
		deformMesh.DeformTarget = transform;
		deformMesh.DeformCollider = GetComponent<MeshCollider>();
		// Vertices buried in the bucket go down to its underside, so the ground is dented, not raised.
		deformMesh.deformationDirection = Vector3.down;
		deformMesh.calculateNormalsManually = true;
		deformMesh.calculateBounds = true;
		deformMesh.updateCollider = true;
		deformMesh.Init(GetComponent<MeshFilter>());
		created = true;
	}

	void Update()
	{
		// The bucket arrives with the level, so it is read each frame; none means nothing digs.
		if (!created || DeformationCollider == null)
			return;
		deformMesh.DeformationObject = DeformationCollider.transform;
		deformMesh.DeformationCollider = DeformationCollider;
		deformMesh.DeformationCenter = DeformationCenter;
		deformMesh.DoProcess();
		deformMesh.UpdateCollider();
	}
}
