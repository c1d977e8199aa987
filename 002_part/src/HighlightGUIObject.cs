using UnityEngine;

//Class that flashes a GUI Item using OnGUI
public class HighlightGUIObject : MonoBehaviour
{
	//Texture used to highlight
	public GUIItemData highlightTexture;
	//Text used to highlight
	public GUIItemData highlightText;
	//Color used to highlight
	public Color highlightColor;
	public int times;
	private int curTime;
	//Game objects that should be active after the highlight
	public GameObject[] enableAfterHighlight;
	
	private Color c;
	private float t=0.0f;
	public float Speed;
	public bool checkForPaused = true;
	public bool isContinuousFlash;	
	public bool showHighLightText;
	
	private bool ping;
	private bool pong;

	//initialize some variables
	private void OnEnable()
	{
		curTime = 0;
		c = highlightColor;
		c.a = 0;
		t = 0;
		ping = true;
		pong = false;
        highlightTexture.InitTextureRect(new Rect(0,0,highlightTexture.rect.width, highlightTexture.rect.height));
	}

	//Start all over again
	private void Start()
	{
		curTime = 0;
		c = highlightColor;
		c.a = 0;
		t = 0;
		ping = true;
		highlightTexture.InitTextureRect(new Rect(0,0,highlightTexture.rect.width, highlightTexture.rect.height));
	}
	
	//Show the highlighting information
	private void OnGUI()
	{
		// While paused, the highlight neither draws nor advances, so the fade freezes.
		if (checkForPaused && GameStateManager.Instance.IsPaused())		
		{			
			return;
		}
		
		Matrix4x4 tmpMatrix = GUI.matrix;
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		
		
		
		GUI.color = c;
		GUI.depth = 0;
		highlightTexture.Show();		
		if(showHighLightText)
		{
			highlightText.Show();
		}
		
		GUI.matrix = tmpMatrix;
	}
	
	//Do the highlighting effect. Basically fade the alpha in and out linearly
	private void Update()
	{
		if (checkForPaused && GameStateManager.Instance.IsPaused())		
		{			
			return;
		}
		
		//If the excavator is driving through the medallion, disable this gameObject
		if (GameStateManager.Instance.excavatorMovement.MedallionDrive)
		{
			gameObject.SetActive(false);
		}
		
		//Check the time
		t+= Time.deltaTime*Speed;
		float alpha = 0;
		if(ping)
		{ 
			alpha = Mathf.Lerp(0, 1, t);
		}
		
		if(pong)
		{
			alpha = Mathf.Lerp(1, 0, t);
		}
		
		// ping fades alpha in and pong fades it out; each pong end counts one flash. After times
		// flashes, unless continuous, the followers are enabled and this object deactivates
		// itself.
		if (t >= 1.0f)
		{
			if(ping)
			{
				ping = false;
				pong = true;
				alpha = 1;
				t = 0;
			}
			else if(pong)
			{
				alpha = 0;
				t = 0;
				curTime++;
				if (curTime >= times && !isContinuousFlash)
				{	
					foreach (GameObject go in enableAfterHighlight)
					{
						go.SetActive(true);
					}
					gameObject.SetActive(false);
				}
				else
				{
					pong = false;
					ping = true;
				}	
			}
		}
		
		c.a = alpha;
	}
}
