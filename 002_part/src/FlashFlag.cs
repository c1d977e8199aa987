/*
 * Flashes a row of objects one after another. The current object's material tints toward
 * FlashColor while its height shrinks to smallScale, and the previously flashed one returns to its
 * start color and full height at the same time. Start caches each material and its starting color.
 * Update runs the sequence only while animate is set, pausing between objects and again after the
 * last.
 */
using UnityEngine;

public class FlashFlag : MonoBehaviour 
{
	public float FlashSpeed = 1;
	public float WaitingTimeInbetween = 1;
	public float EndWaitingTime = 1; 
	
	private Material[] materials;
	
	public Color FlashColor;
	
	private Color[] currentColor;
	
	public bool animate;
	private float t;
	
	public Transform[] objs;
	
	/// <summary>
	/// j is the object being flashed and k the one being restored; k starts at -1, so the first
	/// step restores nothing.
	/// </summary>
	private int j = 0;
	private int k = -1;
	
	private bool waitBetween;
	private bool waitEnd;
	
	public bool pingPong;
	
	public float smallScale, LargeScale;
	// Use this for initialization
	void Start () 
	{
		materials = new Material[objs.Length];
		currentColor = new Color[objs.Length];
		for (int i=0; i < objs.Length; i++)
		{
			materials[i] = objs[i].gameObject.GetComponent<Renderer>().material;	
			currentColor[i] = materials[i].color;		
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(animate)
		{		
			float scl;
			// Waits are measured in this scaled t, so FlashSpeed 2 with WaitingTimeInbetween 1
			// pauses 0.5 s.
			t += Time.deltaTime * FlashSpeed;
			
			if (waitBetween)
			{
				if (t >= WaitingTimeInbetween)
				{
					t = 0;
					waitBetween= false;
				}
				else
				{
					return;
				}
			}
			
			if (waitEnd)
			{
				if (t >= EndWaitingTime)
				{
					waitEnd = false;
					t = 0;
				}
				else
				{
					return;
				}
			}
			
			materials[j].color = Color.Lerp(currentColor[j],FlashColor,t);
			scl = Mathf.Lerp(1, smallScale, t);
			objs[j].localScale = new Vector3(objs[j].localScale.x, scl, objs[j].localScale.z);
			
			if (k >= 0 && k < materials.Length)
			{
				scl = Mathf.Lerp( smallScale,1,t);
				materials[k].color = Color.Lerp(FlashColor, currentColor[k], t);
				objs[k].localScale = new Vector3(objs[k].localScale.x, scl, objs[k].localScale.z);
			}
			
			if(t>=1.0f)
			{
				
				waitBetween = true;
				// After the last object, j wraps to 0 while k keeps the last index, so the next
				// cycle's first step restores it.
				k = j;
				j++;
				t = 0;
				if (j >= materials.Length)
				{
					j = 0;
					waitEnd = true;
				}
			}			
		}
	}
}
