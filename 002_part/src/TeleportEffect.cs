/*
 * Mesh move effect. Initialize copies the shared mesh over several frames, gives each vertex a
 * random speed from 1 to MaxSpeed, and puts the copy in the MeshFilter. StartMove records each
 * vertex's world position here and at To. From then on LateUpdate starts Animate whenever the
 * previous step has finished, so only one step runs at a time until every vertex is done.
 */
using UnityEngine;
using System.Collections;

public class TeleportEffect : MonoBehaviour
{
	
	public Transform To;
	
   	Mesh mesh;
	public bool animating = false;
	int count = 0;
	
    int length;
	
	float[] timings, randTime;
	
	Vector3[] PVertices;
	Vector3[] TVertices;
	Vector3[] ToTVertices;
	Vector3[] AVertices;
	
	public float MaxSpeed = 5;
	public bool initialized = false;
	float minTime;
	
	public void OnDisable()
	{
		int HA = 0;
		HA++;
	}
					
						
	// Use this for initialization
	public void Start()
	{	
		StartCoroutine("Initialize");
	}
	
	IEnumerator Initialize()
	{
		mesh = new Mesh();
		
		Mesh m = transform.GetComponent<MeshFilter>().sharedMesh;
		
		mesh.vertices = m.vertices;
		
		yield return new WaitForEndOfFrame();
		
		mesh.normals = m.normals;
		
		yield return new WaitForEndOfFrame();
		
		mesh.tangents = m.tangents;
		
		yield return new WaitForEndOfFrame();
		
		mesh.triangles = m.triangles;
		
		yield return new WaitForEndOfFrame();
		
		mesh.uv = m.uv;
		
		yield return new WaitForEndOfFrame();
		
		mesh.name = m.name;
		
		AVertices = m.vertices;
		
		yield return new WaitForEndOfFrame();
		
     	// Mesh.vertices returns a new array on each read, so AVertices keeps the rest shape while
     	// PVertices is overwritten each step.
     	PVertices = m.vertices; // you want working with a copy of the original since one seems to exist here any way
		
		yield return new WaitForEndOfFrame();
		
		length = PVertices.Length;

     	TVertices = new Vector3[length];
		
		ToTVertices = new Vector3[length];
		
		yield return new WaitForEndOfFrame();
		
		
		timings = new float[length]; // for all the verts?
		randTime = new float[length]; // some noise

		int i = 0;
		while(i < length)
		{
			randTime[i] = Random.Range(1f, MaxSpeed);
			
			i++;
		}
		
	 	// Swapping the copy into the MeshFilter makes the renderer draw the editable mesh instead
	 	// of the shared one.
	 	transform.GetComponent<MeshFilter>().sharedMesh = null;
		
		yield return new WaitForEndOfFrame();
		
		transform.GetComponent<MeshFilter>().sharedMesh = mesh;
		
		yield return new WaitForEndOfFrame();
		
		initialized = true;
	}
	
	public void StartMove()
	{
		mesh.vertices = AVertices;
		
		for(int i = 0; i < length; i++)
		{
			timings[i] = 0f;
		}
		
		minTime = 0;
	
		
		for(int i = 0; i < length; i++)
		{
			TVertices[i] = transform.TransformPoint(AVertices[i]);
			ToTVertices[i] = To.TransformPoint(AVertices[i]);
		}
		
		Random.seed = (int)Time.time;
		
		animating = true;
		// Needs Initialize to have finished, since it uses mesh, timings and the vertex buffers.
		finished = true;
	}
	
	bool finished = true;
	
	IEnumerator Animate()
	{
		finished = false;
		yield return new WaitForEndOfFrame();
		
		count = 0;
		
		minTime += Time.deltaTime * 0.5f;
		
		for(int i = 0; i < length; i++)
		{
			// Each vertex's timing grows at its own rate. Below 2 it is slerped between the
			// recorded world points and turned back into local space; Slerp clamps, so from 1 to 2
			// it rests at the end point. At 2 or more it snaps to its rest position and counts as
			// done. Example: rate 4 reaches 2 after half a second.
			timings[i] += Time.deltaTime * randTime[i];
				
			if(timings[i] < 2f)
			{
				PVertices[i] = transform.InverseTransformPoint(Vector3.Slerp(TVertices[i], ToTVertices[i], timings[i]));
			}
			else
			{
				PVertices[i] = AVertices[i];
				count++;
			}
		}

		// minTime grows at half real time, so the object blends toward To's local pose with a
		// growing factor.
		transform.localPosition = Vector3.Slerp(transform.localPosition, To.transform.localPosition, minTime);
		transform.localRotation = Quaternion.Slerp(transform.localRotation, To.transform.localRotation, minTime);

     	mesh.vertices = PVertices;
     	mesh.RecalculateNormals();
		
		yield return new WaitForEndOfFrame();
		
		// Animation stops only once every vertex has reached 2.
		if(count == length)
			animating = false;
		
		finished = true;
	}

	void LateUpdate()
	{
		if(animating && finished)
		{
			StartCoroutine("Animate");
		}	
	}
}
