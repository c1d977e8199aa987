/*
 * Morphs one object's mesh toward another mesh's vertex positions, in the source's local space or
 * through world space. Init captures the source mesh and both vertex sets, reading a prefab target
 * from a temporary copy. DoMorph arms the transition, and MorphUpdate, called each frame, writes
 * interpolated vertices into the source mesh and returns true until done, then refreshes the mesh
 * colliders.
 */
using UnityEngine;

public class Morph
{
	public Transform fromObj;
	public Transform toObj;
	
	public MeshCollider[] meshColliders;
	
	public float speed=0.1f;
	private Mesh mesh;
	
	private bool doTransition= false;
	private Mesh fromMesh;
	
	/// <summary>
	/// Vertices are paired by index, so the target needs at least as many vertices as the source.
	/// </summary>
	private Vector3[] FromVerticesPrimary;
	private Vector3[] FromVerticesTransformed;
	private Vector3[] ToVerticesPrimary;
	private Vector3[] ToVerticesTransformed;
	
	private float t = 0;

	private bool UpdateTransform;

	public void Init(bool updateTransform, bool isPrefab)
	{
		t = 0;
		UpdateTransform = updateTransform;

		fromMesh = fromObj.GetComponent<MeshFilter>().mesh;
		FromVerticesPrimary = fromMesh.vertices;
		FromVerticesTransformed = fromMesh.vertices;
		for (int i =0; i < FromVerticesPrimary.Length; i++)
		{				
			FromVerticesTransformed[i] = fromObj.TransformPoint(FromVerticesTransformed[i]);
		}
		
		if (isPrefab)
		{					
			// The prefab is instantiated so TransformPoint can place its vertices in world space;
			// the copy is hidden and destroyed once read.
			Transform obj = (Transform)UnityEngine.Object.Instantiate(toObj);
						
			Vector3[] toPrefabVertices = obj.GetComponent<MeshFilter>().sharedMesh.vertices;
			ToVerticesPrimary = new Vector3[toPrefabVertices.Length];
			if (UpdateTransform)
			{
				ToVerticesTransformed = new Vector3[toPrefabVertices.Length];

				for (int i =0; i < ToVerticesPrimary.Length; i++)
				{
					ToVerticesPrimary[i] = toPrefabVertices[i];
					ToVerticesTransformed[i] = obj.TransformPoint(ToVerticesPrimary[i]);																
				}
			}
			else
			{
				for (int i =0; i < ToVerticesPrimary.Length; i++)
				{
					ToVerticesPrimary[i] = toPrefabVertices[i];
				}
			}
						
			obj.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(obj.gameObject);
		}
		else
		{
			ToVerticesPrimary = toObj.GetComponent<MeshFilter>().mesh.vertices;		
			if (UpdateTransform)
			{
				ToVerticesTransformed = toObj.GetComponent<MeshFilter>().mesh.vertices;	
					
			    for (int i =0; i < ToVerticesPrimary.Length; i++)
				{				
					ToVerticesTransformed[i] = toObj.TransformPoint(ToVerticesTransformed[i]);
				}
			}
		}
	}
	
	public void DoMorph()
	{
		doTransition = true;
	}
	
	public void DoMorphInstantly(bool updateTransform)
	{
		ToVerticesPrimary = toObj.GetComponent<MeshFilter>().mesh.vertices;
		// The flag stored by Init decides whether world targets are rebuilt, and the argument
		// decides whether world or local targets are applied; Init must have run first.
		if (UpdateTransform)
		{
			ToVerticesTransformed = toObj.GetComponent<MeshFilter>().mesh.vertices;	
					
		    for (int i =0; i < ToVerticesPrimary.Length; i++)
			{				
				ToVerticesTransformed[i] = toObj.TransformPoint(ToVerticesTransformed[i]);
			}
		}
		
		if(updateTransform)
		{
			for (int i=0; i < FromVerticesPrimary.Length; i++)
			{
				FromVerticesPrimary[i] = fromObj.InverseTransformPoint(ToVerticesTransformed[i]);
			}
		}
		else
		{
			for(int i=0; i < FromVerticesPrimary.Length; i++)
			{
				FromVerticesPrimary[i] = ToVerticesPrimary[i];
			}
		}
		
		fromMesh.vertices = FromVerticesPrimary;
		fromMesh.RecalculateNormals();
		fromMesh.RecalculateBounds();
		
		foreach (MeshCollider m in meshColliders)
		{
			// Setting null first makes each collider take the edited mesh again rather than keep
			// the one it holds.
			m.sharedMesh = null;
			m.sharedMesh = fromMesh;
		}
	}
	
	public bool MorphUpdate()
	{
		if(doTransition)
		{
			t+=Time.deltaTime*speed;
			
			Vector3 v;
			if (UpdateTransform)
			{
				for (int i=0; i < FromVerticesPrimary.Length; i++)
				{
					// World positions are interpolated and brought back into fromObj's space, so a
					// source that moves during the morph still ends on the target's world shape.
					v = Vector3.Lerp(FromVerticesTransformed[i] , ToVerticesTransformed[i], t);
					v = fromObj.InverseTransformPoint(v);
					FromVerticesPrimary[i] = v;
				}
			}
			else
			{
				// This lerps from the already-moved vertices with a growing t, so the shape eases
				// into the target rather than moving linearly, and lands on it at t 1. With speed
				// 0.5, that is after 2 s.
				for (int i=0; i < FromVerticesPrimary.Length; i++)
				{
					v = Vector3.Lerp(FromVerticesPrimary[i] , ToVerticesPrimary[i], t);					
					FromVerticesPrimary[i] = v;
				}
			}
			
			fromMesh.vertices = FromVerticesPrimary;
			fromMesh.RecalculateNormals();
			fromMesh.RecalculateBounds();
			
			if (t >= 1.0f)
			{
				doTransition= false;
				
				foreach (MeshCollider m in meshColliders)
				{
					m.sharedMesh = null;
					m.sharedMesh = fromMesh;
				}
			}
		}
		
		return doTransition;		
	}
}
