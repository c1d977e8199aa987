/*
 * Pushes DeformTarget's mesh vertices out of DeformationCollider's volume onto its surface. Init
 * copies the shared mesh and caches each vertex in world space for the tests and in local space
 * for upload. DoProcess checks bounding boxes and gathers vertices near DeformationCenter. It
 * snaps those inside the collider along deformationDirection, then uploads them. UpdateCollider is
 * a separate call that re-feeds the mesh to the collider.
 */
using System.Collections.Generic;
using UnityEngine;
public class VertexDisplacedInfo {
    public Vector3 oldPosition;
    public int index;
}
public class DeformMesh {
	
	public Transform DeformTarget;
    public MeshCollider DeformCollider;
	public Transform DeformationObject;
	public Transform DeformationCenter;
	public MeshCollider DeformationCollider;
	public float DeformationObjectRadius = 3.0f;
	public Mesh mesh;
	/// <summary>
	/// World-space vertex copy used by every distance test and raycast; pVertices holds the same
	/// points in local space for mesh.vertices.
	/// </summary>
	public Vector3[] vertices;
	private Vector3[] pVertices;
	private Vector3[] Normals;
	public Vector3 DeformationDelta = new Vector3();
	public bool StopProcessing = false;
	public bool calculateNormalsManually = false;
	public bool calculateNormalsUnity = false;
	public bool calculateBounds;
	public bool updateCollider = false;
	private List<int> VerticesInBounds = new List<int>();
	public List<int> DeformedVertices = new List<int>();
	
	Bounds bounds;

	public Vector3 deformationDirection = Vector3.up;

	public float sphericalBoundsScale = 1.9f;

	private VertTriList triList;
	private int[] triangles;
	private MeshFilter meshFilter;
	
	public void Init(MeshFilter mF) {
		meshFilter = mF;
		Mesh sharedMesh = mF.sharedMesh;
		// Because the fresh Mesh is assigned back to the filter, later vertex writes change this
		// copy rather than the mesh that was shared.
		mesh = new Mesh();
		mesh.vertices = sharedMesh.vertices;
		mesh.triangles = sharedMesh.triangles;
		mesh.uv = sharedMesh.uv;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds ();
		mF.sharedMesh = mesh;
		mesh.name = sharedMesh.name;

		vertices = new Vector3[mesh.vertexCount];
		pVertices = new Vector3[mesh.vertexCount];
		
		for (int i = 0; i < mesh.vertexCount; i++) {
			pVertices[i] = mesh.vertices[i];
			vertices[i] = DeformTarget.TransformPoint(mesh.vertices[i]);
		}
		if (calculateNormalsManually) {
			triList = new VertTriList(mesh);
			triangles = mesh.triangles;
			CalculateNormals (false);
			mesh.normals = Normals;
		}else if (calculateNormalsUnity) {
			mesh.RecalculateNormals();
		}
		if (updateCollider) {
            // Clearing the collider's mesh before reassigning the same Mesh makes it rebuild from
            // the current vertices.
            DeformCollider.sharedMesh = null;
            DeformCollider.sharedMesh = mesh;
        }
	}

	/// <summary>
	/// Rebuilds both caches from whatever vertices the mesh now holds, so it resyncs rather than
	/// undoes past deformation.
	/// </summary>
	public void Reset() {
		for (int i = 0; i < mesh.vertexCount; i++) {
			pVertices[i] = mesh.vertices[i];
			vertices[i] = DeformTarget.TransformPoint(mesh.vertices[i]);
		}
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	/// <summary>
	/// A vertex normal is the normalized sum of unit face normals of the triangles triList gives
	/// for it; triangle 4 reads triangles[12..14]. The partial path needs Normals allocated by an
	/// earlier full pass.
	/// </summary>
	public void CalculateNormals(bool useVertexList) {
		if (useVertexList) {
			for (int i = 0; i < DeformedVertices.Count; i++) {
				int k = DeformedVertices[i];
				Normals[k] = Vector3.zero;
				int[] neighbourTri = triList[k];
				for (int j = 0; j < neighbourTri.Length; j++) {
					int triVer=neighbourTri[j] * 3;
					Vector3 v0 = vertices[triangles[triVer]];
					Vector3 v1 = vertices[triangles[triVer + 1]];
					Vector3 v2 = vertices[triangles[triVer + 2]];
					Vector3 e0 = (v1 - v0);
					Vector3 e1 = (v2 - v0);
					Vector3 crs = (Vector3.Cross (e0, e1));
                    Normals[k] += crs.normalized;
                }
                Normals[k].Normalize();
            }
		} else {
			Normals = new Vector3[mesh.vertexCount];

			for (int i = 0; i < mesh.vertexCount; i++) {
				Normals[i] = Vector3.zero;
				int[] neighbourTri = triList[i];
				for (int j = 0; j < neighbourTri.Length; j++) {
					int triVer=neighbourTri[j] * 3;
					Vector3 v0 = vertices[triangles[triVer]];
					Vector3 v1 = vertices[triangles[triVer + 1]];
					Vector3 v2 = vertices[triangles[triVer + 2]];
					Vector3 e0 = (v1 - v0);
					Vector3 e1 = (v2 - v0);
					Vector3 crs = (Vector3.Cross (e0, e1));
					Normals[i] += crs.normalized;
				}
				Normals[i].Normalize();
			}
		}
	}

	public bool TestBounds() {
		// Cheap broad test of world bounding boxes, using the target's renderer if it has one and
		// its collider otherwise.
		bounds = DeformationObject.renderer.bounds;
		if (DeformTarget.renderer != null) {
			if (DeformTarget.renderer.bounds.Intersects (bounds)) {
				return true;
			}
		} else {
			if (DeformTarget.collider.bounds.Intersects (bounds)) {
				return true;
			}
		}
		return false;
	}
	private void TestVerticesInBounds() {
		VerticesInBounds.Clear ();
		Vector3 center = DeformationCenter.position;
		// This is compared against squared distance, so the default 1.9 gives 0.95 and keeps
		// vertices within about 0.975 units of the center.
		float sqrRadius = sphericalBoundsScale * 0.5f;
		for (int i = 0; i < mesh.vertexCount; i++) {
			if ((vertices [i] - center).sqrMagnitude < sqrRadius) {
				VerticesInBounds.Add(i);
			}
		}

	}
	private void CalculateDeformation() {
		RaycastHit hit;
		Ray ray;
		Vector3 center = DeformationCenter.position;
		DeformedVertices.Clear ();
		DeformationDelta = Vector3.zero;
		foreach (int i in VerticesInBounds) {
			Debug.DrawLine(vertices[i], center, Color.magenta);
			// A miss means no collider surface lies between vertex and center, and only such
			// vertices are moved.
			ray = new Ray (vertices [i], center - vertices [i]);
			Debug.DrawRay(vertices[i], center - vertices [i], Color.red);
			if (!DeformationCollider.Raycast(ray,out hit, Mathf.Infinity)) {
				// Casting back from DeformationObjectRadius along deformationDirection finds the
				// surface point to snap the vertex onto.
				Vector3 startP = vertices[i]+deformationDirection*DeformationObjectRadius;
				ray = new Ray(startP, -deformationDirection);
				if (DeformationCollider.Raycast(ray, out hit, Mathf.Infinity)) {
                    // Changes within the 0.01 tolerance are skipped, so a vertex already on the
                    // surface is not re-added each pass.
                    if (!Utils.ApproximatelyVector(vertices[i], hit.point, 0.01f))
                    {
                        DeformedVertices.Add(i);
                        DeformationDelta += vertices[i] - hit.point;
                        vertices[i] = hit.point;
                        // Kept in step because UpdateMesh uploads pVertices, not the world-space
                        // array.
                        pVertices[i] = DeformTarget.InverseTransformPoint(vertices[i]);
                    }
                }
			}
		}
	}
	public void DoProcess() {
		if (TestBounds ()) {
			TestVerticesInBounds();
			CalculateDeformation();
			UpdateMesh();
		}
	}
	
	/// <summary>
	/// Same steps as DoProcess without the bounds test or upload; the caller must call UpdateMesh
	/// afterwards.
	/// </summary>
	public void ProcessDeformation() {
		TestVerticesInBounds();
		CalculateDeformation();
	}
	
	public void UpdateMesh() {
		if (DeformedVertices.Count > 0){
			mesh.vertices = pVertices;
			if (calculateNormalsUnity) {
                mesh.RecalculateNormals();
            }else if (calculateNormalsManually) {
				CalculateNormals (true);
				mesh.normals = Normals;
			}
			if (calculateBounds) {
                mesh.RecalculateBounds();
            }

			meshFilter.sharedMesh = mesh;
		}
	}
	public void UpdateCollider() {
        if (updateCollider) {
            DeformCollider.sharedMesh = null;
            DeformCollider.sharedMesh = mesh;
        }
    }
}
