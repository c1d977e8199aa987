/*
 * Plays a slideshow of textures centred in a 1024 by 768 space, holding each for its
 * secondsToDisplay, and deactivates its GameObject after cycles full passes, with at least one.
 * Update starts one coroutine per texture and uses displayed to keep the next from starting until
 * the current one ends.
 */
using UnityEngine;
using System.Collections;

public class MultiTextureAnimation : MonoBehaviour 
{
	[System.Serializable]
	public class TextureData
	{
		public Texture			texture;
		public float			secondsToDisplay;
	}
	
	public TextureData[]		textures;
	
	Texture						curTexture;
	int							curIndex;
	
	Rect						rect;

    public bool displayed = false;

    public int cycles = 0;

    int curCycle = 0;
	
	bool changed;

    public float yOffset = 0f;
    public float xOffset = 0f;

	// Use this for initialization
	public void OnEnable () 
	{
		curIndex = 0;
		curTexture = textures[0].texture;
		changed = true;
        curCycle = 0;
        displayed = false;
	}

    public void OnGUI()
    {
        GUI.depth = 0;
		if(curTexture)
		{

			GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;
			if(changed)
			{
				changed = false;
				// Recomputed only when the texture changes. A 256-wide texture gets x = (1024 -
				// 256) / 2 = 384, plus xOffset.
				rect = new Rect((1024 - curTexture.width) / 2f + xOffset, (768 - curTexture.height) / 2f + yOffset, curTexture.width, curTexture.height);
			}

			GUI.DrawTexture(rect, curTexture);
		}
    }

    public void Update()
    {
        if (!displayed)
        {
            displayed = true;
            StartCoroutine("UpdateTextureIndex");
        }
    }

    IEnumerator UpdateTextureIndex()
    {
        float step = 0f;
        step = textures[curIndex].secondsToDisplay;
        while (step > 0)
        {
            step -= Time.deltaTime;
            
            yield return new WaitForEndOfFrame();
        }
		curIndex++;
		if (curIndex >= textures.Length) 
		{
			curIndex = 0;
            curCycle++;
            // With cycles at 0 the slideshow still shows one full pass, because curCycle is
            // already 1 when it is first compared.
            if (curCycle >= cycles)
            {
                gameObject.SetActive(false);
            }
		}
		curTexture = textures[curIndex].texture;
        displayed = false;
		changed = true;
    }
}
