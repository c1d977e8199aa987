/*
 * Turns dirt dropped from the bucket into piles on the ground. While DroppingManager reports a
 * drop, Update casts a ray straight down from bucketDropPosition. A hit on an existing pile's box
 * collider grows that pile, and a ground hit with none of AllDropableColliders in the way creates
 * a new pile. createNewDirtPile and ShowNextDirtPile set up a scale or a mesh morph. Update plays
 * it out, then ends the drop and clears justDropped. While the job-failed object is active, drops
 * are stopped instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



//Manager class for dirt when dropped on the ground
public class GroundDirtPileManager : MonoBehaviour
{
	//Dirt that appears on the ground
	public Transform[] DirtPiles;
	//Morhper object
	private Morph morphManager = new Morph();

	//Dirt pile data structure
	private class DirtPileData
	{
		/// <summary>
		/// Per pile: the instance, its current shape index in DirtPiles, its uniform scale, the box
		/// collider that detects drops onto it, and the mesh colliders refreshed after a morph.
		/// </summary>
		public Transform transform;
		public int index;
		public float scale;
		public BoxCollider dropChecker;
		public MeshCollider[] colliders;
	}
	//Current active dirt pile data structure
	private DirtPileData CurDirtPileData;

	//Dirt Piles list
	private List<DirtPileData> DirtPilesList = new List<DirtPileData>();

	//Scale and morph speed variables
	public float MorphingSpeed;
	private float fromScale;
	private float toScale;
	public bool show;
	private bool doScale;
	/// <summary>
	/// t advances by deltaTime*MorphingSpeed, so MorphingSpeed 2 finishes a scale in 0.5 s.
	/// </summary>
	private float t;
	

	public DroppingManager droppingManager;
	public Transform bucketDropPosition;
	public Collider[] AllDropableColliders;
	public Collider[] GroundColliders;
	public JobFailed digginJobFailObject;
	public IncrementalEnable dropOnGroundCounter;

	private Vector3 Pos;
	/// <summary>
	/// Set once a drop is taken, so later frames of the same drop queue no more piles. It is
	/// cleared when the pile animation ends or the drop is refused.
	/// </summary>
	public bool justDropped;

	/// <summary>
	/// Get all ground collider
	/// </summary>
	public void Start()
	{
		GroundColliders = GetComponentsInChildren<Collider>();
	}

	//Method to create a new dirt pile
	public void createNewDirtPile()
	{
        if(digginJobFailObject != null && digginJobFailObject.gameObject.activeInHierarchy)
        {
            justDropped = false;
            droppingManager.StopDropping();
        }
        else
        {
            // A drop on the open ground (or on its pile, below) counts toward the foreman's warnings
            // and the job's failure.
            if (dropOnGroundCounter != null) dropOnGroundCounter.gameObject.SetActive(true);
            fromScale = 0.0f;
            toScale = 0.7f;
    
            DirtPileData dpd = new DirtPileData();
            // Each new pile starts from the first DirtPiles prefab, rotated -90 degrees about x
            // and scaled to zero, and grows to 0.7 in Update.
            dpd.transform = (Transform)Instantiate(DirtPiles[0], Pos, Quaternion.Euler(-90,0,0));
            dpd.colliders = dpd.transform.GetComponentsInChildren<MeshCollider>();
            dpd.transform.localScale = new Vector3(0,0,0);
            dpd.dropChecker = dpd.transform.GetComponentInChildren<BoxCollider>();
            dpd.index = 0;
            dpd.scale = 0;
            DirtPilesList.Add(dpd);
            
            CurDirtPileData = dpd;
    
            doScale = true;
            show = true;
        }
    }

	/// <summary>
	/// Reset the manager
	/// </summary>
	public void Reset()
	{
		for (int i =0; i < DirtPilesList.Count; i++ )
		{
			Destroy(DirtPilesList[i].transform.gameObject);
		}
		
		DirtPilesList.Clear();
	}

	//Method to check if the dirt should be dropped on the manager piles
	public bool CheckDropOnCollider(Ray ray, out Vector3 point)
	{
		for (int i=0; i < DirtPilesList.Count; i++)
		{			
			DirtPileData pd = DirtPilesList[i];
			BoxCollider bc = pd.dropChecker;
			// The first pile whose drop checker the ray hits becomes the current pile, so later
			// growth applies to it.
			if (bc.Raycast(ray, out RaycastHit hit, Mathf.Infinity))
			{
				CurDirtPileData = pd;
				point = hit.point;
				return true;
			}
		}

		point = Pos;
		return false;
	}

	//Show the next dirtpile
	public void ShowNextDirtPile()
	{
		if (digginJobFailObject != null && digginJobFailObject.gameObject.activeInHierarchy)
		{
			justDropped = false;
			droppingManager.StopDropping();
		}
		else
		{
    		if (dropOnGroundCounter != null) dropOnGroundCounter.gameObject.SetActive(true);
    		int index = CurDirtPileData.index;
    		int nextIndex = index + 1;
    		
    		morphManager.fromObj = CurDirtPileData.transform;
    		morphManager.meshColliders = CurDirtPileData.colliders;
    		
    		// A pile steps through the DirtPiles shapes by morphing its mesh in local space,
    		// rising 0.1 units each time. Past the last shape it only grows 0.3 per drop. With
    		// three shapes, a pile scales 0 to 0.7 on creation, morphs twice, then goes 0.7 to 1.0
    		// to 1.3.
    		if (nextIndex < DirtPiles.Length)
    		{	
    			morphManager.toObj = DirtPiles[nextIndex];
    			morphManager.speed = MorphingSpeed;
    			morphManager.Init(false, true);
    			CurDirtPileData.index = nextIndex;
    			CurDirtPileData.transform.position = new Vector3(CurDirtPileData.transform.position.x, CurDirtPileData.transform.position.y + 0.1f, CurDirtPileData.transform.position.z);
    			morphManager.DoMorph();
    		}
    		else
    		{			
    			fromScale = CurDirtPileData.scale;
    			CurDirtPileData.transform.position = new Vector3(CurDirtPileData.transform.position.x, CurDirtPileData.transform.position.y + 0.1f, CurDirtPileData.transform.position.z);
    			toScale = fromScale + 0.3f;
    			doScale = true;		
    		}
    		
    		show = true;
    	}
	}


	//Show dirt on ground
	IEnumerator ShowDirtPile()
	{
		// A drop onto an existing pile takes effect 0.2 s later, after that frame ends.
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForEndOfFrame();
		ShowNextDirtPile();
	}

	//Checking and doing the morphing and scaling things
	void Update ()
	{
		if (droppingManager.dropping && !show)		
		{			
				Ray ray = new Ray(bucketDropPosition.position, Vector3.down);	
				
				if (CheckDropOnCollider(ray, out Pos))
				{
					if (!justDropped)
					{
						StartCoroutine("ShowDirtPile");
						justDropped = true;
					}
				}
				else
				{
					// sw records whether the ray meets any of AllDropableColliders; if it does, no
					// ground pile is made.
					bool sw = false;
					foreach (Collider e in AllDropableColliders)
					{
						if(e.Raycast(ray, out RaycastHit hit, Mathf.Infinity))
						{
							sw = true;
							break;
						}
					}
					if(!sw)
                    {
						foreach (Collider groundCollider in GroundColliders)
						{
							// justDropped is set on the first ground hit, so only one delayed
							// createNewDirtPile is scheduled even if several ground colliders are
							// hit.
							if (groundCollider.Raycast(ray, out RaycastHit hit, Mathf.Infinity) && !justDropped)
							{
								Pos = hit.point;
								Invoke("createNewDirtPile", 0.5f);
								justDropped = true;
							}
						}
					}
				}	
		}
		
		if (show)
		{
			if (doScale)
			{
				t += Time.deltaTime*MorphingSpeed;
				float scale = Mathf.Lerp(fromScale, toScale, t);
				if (t >= 1.0f)
				{
					scale = toScale;
					show = false;
					doScale = false;
					t = 0;
				}
				CurDirtPileData.transform.localScale = new Vector3(scale,scale,scale);
				CurDirtPileData.scale = scale;
			}
			else
			{
				// While morphing, show stays true until MorphUpdate reports the transition done.
				show = morphManager.MorphUpdate();
			}
			
			if (!show)
			{
				droppingManager.StopDropping();
				justDropped = false;	
			}
		}
	}
}
