// A plain stand-in for the Unity engine: Mesh with real arrays, normals and bounds, MeshFilter
// and Renderer (each makes its own copy of a shared mesh or material when asked, as Unity does).
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Vector4[] tangentArray = new Vector4[0];
		Vector2[] uvArray = new Vector2[0];
		int[] triangleArray = new int[0];
		Bounds localBounds;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		// Getters hand out copies and setters keep copies, as Unity does.
		public Vector3[] vertices { get { return Copy(vertexArray); } set { vertexArray = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Copy(normalArray); } set { normalArray = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tangentArray); } set { tangentArray = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvArray); } set { uvArray = Copy(value); } }
		public int[] triangles { get { return Copy(triangleArray); } set { triangleArray = Copy(value); RecalculateBounds(); } }
		public int vertexCount { get { return vertexArray.Length; } }

		// The local box around the vertices.
		internal Bounds bounds { get { return localBounds; } }
		internal Vector3[] rawVertices { get { return vertexArray; } }
		internal int[] rawTriangles { get { return triangleArray; } }

		public void RecalculateBounds()
		{
			if (vertexArray.Length == 0) { localBounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Bounds b = new Bounds(vertexArray[0], Vector3.zero);
			foreach (Vector3 v in vertexArray) b.Encapsulate(v);
			localBounds = b;
		}

		// Each face adds Cross(b - a, c - a) (its normal times twice its area) to its corners.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertexArray.Length];
			int[] t = triangleArray;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				int a = t[i], b = t[i + 1], c = t[i + 2];
				if (a < 0 || b < 0 || c < 0 || a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normalArray = n;
		}

		internal Mesh Clone()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.vertexArray = Copy(vertexArray);
			m.normalArray = Copy(normalArray);
			m.tangentArray = Copy(tangentArray);
			m.uvArray = Copy(uvArray);
			m.triangleArray = Copy(triangleArray);
			m.localBounds = localBounds;
			return m;
		}

		// The world box around a local box: its 8 corners through the matrix.
		internal static Bounds ToWorld(Bounds local, Matrix4x4 m)
		{
			Vector3 lo = local.min, hi = local.max;
			Bounds b = new Bounds(m.MultiplyPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
			return b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		// The copy this filter made; Instantiate copies these fields, so a clone sees that the
		// copy was made for another filter and makes its own.
		Mesh ownMesh;
		MeshFilter ownMeshFor;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		public Mesh mesh
		{
			get
			{
				if (shared != null && ReferenceEquals(shared, ownMesh) && ReferenceEquals(ownMeshFor, this)) return shared;
				Mesh copy = shared != null ? shared.Clone() : new Mesh();
				shared = ownMesh = copy;
				ownMeshFor = this;
				return copy;
			}
			set { shared = ownMesh = value; ownMeshFor = this; }
		}
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material shared;
		Material ownMaterial;
		Renderer ownMaterialFor;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		internal override bool IsEnabled { get { return isEnabled; } }

		public Material sharedMaterial { get { return shared; } set { shared = value; } }
		// Reading gives this renderer its own copy of the shared material, made once.
		public Material material
		{
			get
			{
				if (shared == null || ReferenceEquals(shared, ownMaterial) && ReferenceEquals(ownMaterialFor, this)) return shared;
				shared = ownMaterial = new Material(shared);
				ownMaterialFor = this;
				return shared;
			}
			set { shared = ownMaterial = value; ownMaterialFor = this; }
		}

		// World box of the mesh on this object, or an empty box at the object's position.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null) return Mesh.ToWorld(filter.sharedMesh.bounds, transform.localToWorldMatrix);
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer { }
}
