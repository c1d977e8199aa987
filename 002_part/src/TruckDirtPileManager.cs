/*
 * Shows dirt dropped into the truck as one pile whose shape steps through a series of pile meshes.
 * Initialize caches every pile's vertices over several frames and gives DirtPiles[0] a fresh mesh.
 * Only that object is shown; the other piles supply shapes and positions. LateUpdate watches for a
 * bucket drop over this object's collider, ShowNextDirtPile sets up the next growth or morph, and
 * MorphDirtPile advances it each frame until it ends the drop. Reaching the last shape marks the
 * truck full.
 */
using UnityEngine;
using System.Collections;

//Manager class for dirt when dropped on the truck
public class TruckDirtPileManager : MonoBehaviour
{
	//Dirts piles
	public Transform[] DirtPiles;
	/// <summary>
	/// Cached vertices by pile, then vertex; every pile is read with pile 0's vertex count, so each
	/// needs at least that many.
	/// </summary>
	private Vector3[][] dirtPileVertices;
	private Vector3[] morphVertices;
	
	//Scale and morph speed variables
	public float MorphingSpeed;
	private float toScale = 1.0f;
	public bool show;

	//Current active dirt pile index
	private int index;
	private bool doScale;
	private bool doMorph;
	private float time;
	private Vector3 fromPosition;
	private Vector3 ToPosition;
	private float fromScale;
	private int fromIndex;
	private int toIndex;

	public DroppingManager droppingManager;
	public Transform bucketDropPosition;
	public bool justDropped;
	public ChuksMessageScript notEnoughDirtMessage;
	public ChuksMessageScript truckFullMessage;
	public Transform initialObject;
	private int vertexCount;
	public bool alreadyfull;
	private Mesh mesh;
	
	/// <summary>
	/// Get Initializing stuff
	/// </summary>
	public void Start()
	{
		StartCoroutine("Initialize");
	}
	
	//Initialize all the dirt vertices arrays
	IEnumerator Initialize()
	{
	    dirtPileVertices = new Vector3[DirtPiles.Length][];
		for(int i = 0; i < DirtPiles.Length; i++)
		{
			dirtPileVertices[i] = DirtPiles[i].GetComponent<MeshFilter>().mesh.vertices;
			yield return new WaitForEndOfFrame();
		}
		
		vertexCount = dirtPileVertices[0].Length;
		
		morphVertices = new Vector3[vertexCount];
		
		for (int j =0; j < vertexCount; j++)
		{
			morphVertices[j] = dirtPileVertices[0][j];
		}
		
		yield return new WaitForEndOfFrame();
		
		//initial state
		fromPosition = DirtPiles[0].position;
		ToPosition = DirtPiles[0].position;
		fromScale = 0;
		toScale = 1;
		fromIndex = 0;
		toIndex = 0;
		
		//initalize
		DirtPiles[0].gameObject.SetActive(true);
		DirtPiles[0].localScale = Vector3.zero;
		
		
		Mesh m = DirtPiles[0].GetComponent<MeshFilter>().mesh;
		// The new mesh wraps pile 0's uv, triangles, normals and tangents around morphVertices, so
		// reassigning that array later reshapes the shown pile.
		mesh = new Mesh();
		mesh.vertices = morphVertices;
		yield return new WaitForEndOfFrame();
		mesh.uv = m.uv;
		yield return new WaitForEndOfFrame();
		mesh.triangles = m.triangles;
		yield return new WaitForEndOfFrame();
		mesh.normals = m.normals;
		yield return new WaitForEndOfFrame();
		mesh.tangents = m.tangents;
		DirtPiles[0].GetComponent<MeshFilter>().mesh = mesh;
	}
	
	//Show the next dirt pile
	public IEnumerator ShowNextDirtPile()
	{
		// Waits three frames before acting; when the truck is full it starts MorphDirtPile, which
		// waits 1.5 s, then clears justDropped and ends the drop.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if(alreadyfull)
		{
			justDropped = true;
			StartCoroutine("MorphDirtPile");
		}
		else
		{
			// The first drop scales pile 0 up from nothing in place; each later drop morphs from
			// the previous shape and position to the next.
			if (index == 0)
			{
				doScale = true;
				doMorph = false;
				DirtPiles[0].localScale = Vector3.zero;
				fromPosition = DirtPiles[0].position;
				ToPosition = DirtPiles[0].position;
				fromScale = 0;
				toScale = 1;
				fromIndex = 0;
				toIndex = 0;			
			}
			else
			{
				doScale = false;
				doMorph = true;
				fromPosition = DirtPiles[index-1].position;
				ToPosition = DirtPiles[index].position;
				fromScale = 1;
				toScale = 1;
				fromIndex = index - 1;
				toIndex = index;
			}			
			
			index++;
			// Reaching the last pile still shows it and marks the truck full; later drops take the
			// full branch.
			if (index >= DirtPiles.Length)
			{
				alreadyfull = true;
				if (truckFullMessage != null)
				{					
					truckFullMessage.gameObject.SetActive(true);
				}
			}

			time = 0;
			show = true;
			justDropped = true;		
		}
	}
	
	/// <summary>
	/// When full and not showing, waits 1.5 s and then ends the drop; otherwise advances the show
	/// by one step after a frame's wait.
	/// </summary>
	IEnumerator MorphDirtPile()
	{
		if (alreadyfull && !show)
		{
			float step = 1.5f;
			while (step > 0)
			{
				step -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			justDropped = false;
			droppingManager.StopDropping();
		}
		else if (show)
		{
			yield return new WaitForEndOfFrame();
			// A coroutine that resumes after the change has finished finds justDropped cleared and
			// changes nothing.
			if(justDropped)
			{
				// Each step adds 0.02*MorphingSpeed plus deltaTime*MorphingSpeed. With
				// MorphingSpeed 1 at 60 fps that is about 0.037, so a change takes about 28 steps.
				time += 0.02f*MorphingSpeed;
				time += Time.deltaTime*MorphingSpeed;
				Vector3 scale = new Vector3(toScale, toScale, toScale);
				Vector3 pos = ToPosition;
				if (time > 1.0f)
				{
					doScale = false;
					show = false;
					// Past time 1, the target shape, full scale and final position are written
					// exactly, and the drop ends.
					for (int i=0; i < vertexCount; i++)
					{
						morphVertices[i] = dirtPileVertices[toIndex][i];
					}
					
					droppingManager.StopDropping();
					justDropped = false;
				}
				else
				{
					if(doMorph)
					{
						pos = Vector3.Lerp(fromPosition, ToPosition, time);
						for (int i=0; i < vertexCount; i++)
						{
							morphVertices[i] = Vector3.Lerp(dirtPileVertices[fromIndex][i], dirtPileVertices[toIndex][i], time);
						}					
					}
					if (doScale)
					{
						float stepScale = Mathf.Lerp(fromScale, toScale, time);
						scale = new Vector3(stepScale, stepScale, stepScale);	
					}
					
				}
				DirtPiles[0].localScale = scale;
				DirtPiles[0].position = pos;
				mesh.vertices = morphVertices;
				mesh.RecalculateNormals();			
			}
		}		
	}
	
	void LateUpdate ()
	{
		if (show)
		{
			// A new MorphDirtPile starts every frame while show is set, and each one performs a
			// single step.
			StartCoroutine("MorphDirtPile");
		}		
		if (droppingManager.dropping && !show && !justDropped)
		{
			Ray ray = new Ray(bucketDropPosition.position, Vector3.down);
			if (collider.Raycast(ray, out RaycastHit hit, Mathf.Infinity))
			{
				// A drop with amountOfDirt of 2 or less is refused: dropping stops and the
				// not-enough-dirt message is shown when assigned.
				if (droppingManager.amountOfDirt > 2 )
				{					
					StartCoroutine("ShowNextDirtPile");
					justDropped = true;
				}
				else
				{
					droppingManager.StopDropping();
					justDropped = false;
					if (notEnoughDirtMessage)
					{
						notEnoughDirtMessage.gameObject.SetActive(true);	
					}
				}
			}				
			return;
		}	
	}	
}
