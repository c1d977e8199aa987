/*
 * Blinks every renderer under FlashingObject between its starting color and FlashColor a set
 * number of times, restarting whenever the component is enabled. OnEnable turns the mesh renderers
 * on and takes the start color from the first renderer. LateUpdate waits initWait seconds, then
 * runs each blink as two legs: toward FlashColor and back.
 */
using UnityEngine;

public class FlashMaterial : MonoBehaviour 
{
	public float initWait;
	public float speed;
	public int times = 3;
	public Color FlashColor;
	
	private Color currentColor;
	
	private float timer = 0;
	
	public Transform FlashingObject;
	
	private Renderer[] renderers;
	private MeshRenderer[] Mrenderers;
	
	private int curTimes = 0;
	
	private bool flash = false;
	
    private Color fromColor;
	private Color toColor;

    private int change = 0;
    
    public bool disableRendererOnExit = true;
		
	private float waitTime = 0;
	
	public void OnEnable()
	{		
		renderers =FlashingObject.GetComponentsInChildren<Renderer>();
		Mrenderers =FlashingObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in Mrenderers)
		{
			r.enabled = true;
		}
		currentColor = renderers[0].material.color;
        fromColor = currentColor;
		toColor = FlashColor;
		change = 0;
		curTimes = 0;
		
		flash = true;
		timer = 0;
		waitTime = initWait;
	}
	
	public void LateUpdate()
	{
		if(waitTime > 0)
		{
			waitTime -= Time.deltaTime;
			return;
		}

		if(flash)
		{
			// Each leg lasts 1/speed seconds, so speed 2 and times 3 give three 1 s blinks after
			// the initial wait.
			timer += Time.deltaTime*speed;
			Color color = Color.Lerp(fromColor, toColor, timer);
			

			if (timer >= 1.0f)
			{
				change++;
				if (change == 1)
				{
					fromColor = FlashColor;
					toColor = currentColor;
					timer = 0;
				}
				else if(change>1)
				{
					curTimes++;
					if (curTimes>= times)
					{
						flash = false;
						// Once flashing stops, LateUpdate does nothing until the component is
						// enabled again.
						if (disableRendererOnExit)
						{
							foreach (MeshRenderer r in Mrenderers)
							{
								r.enabled = false;
							}
						}
						curTimes = 0;
					}
					timer = 0;
					
					fromColor = currentColor;
					toColor = FlashColor;
                    change = 0;
					color = currentColor;
				}
			}
			
			
			foreach (Renderer r in renderers)
			{
				r.material.color = color;
			}
		}

	}
}
