/*
 * Shows one image from an array of GUIItemData, picked by nCount and placed at a shared rect, and
 * can pulse its tint once nCount reaches highlightCounter. The owner calls Update each frame to
 * drive the pulse and Show from OnGUI to draw. Reset or ResetIntermediate lays the images out
 * again and restarts the state.
 */
using UnityEngine;

[System.Serializable]
public class MultiTexture
{
	public GUIItemData[] textures;
	public Rect rect;

	public int nCount = 0;
    public int highlightCounter;
    public bool highlightOnCount = false;
    public Color highlightColor;
    public float highlightSpeed;
    bool StartCount = false;
    float time = 0f;
    bool ping;
    bool pong;
    Color guiColor = Color.white;
    /// <summary>
    /// Ping eases guiColor toward highlightColor, and pong fades from highlightColor back to white.
    /// Each phase lasts 1 / highlightSpeed seconds, so a speed of 2 gives half a second per phase.
    /// Once started, the pulse stops only through a reset.
    /// </summary>
    public void Update()
    {
        if (StartCount)
        {
            if (ping)
            {
                time += Time.deltaTime * highlightSpeed;
                if (time >= 1.0f)
                {
                    ping = false;
                    pong = true;
                    time = 0f;
                }
                guiColor = Color.Lerp(guiColor, highlightColor, time);

            }
            else if (pong)
            {
                time += Time.deltaTime * highlightSpeed;
                if (time >= 1.0f)
                {
                    ping = true;
                    pong = false;
                    time = 0f;
                }
                guiColor = Color.Lerp(highlightColor, Color.white, time);


            }
        }
        else
            if (highlightOnCount && nCount >= highlightCounter)
            {
                StartCount = true;
                ping = true;
                time = 0f;
                pong = false;
            }
    }
    /// <summary>
    /// Unlike Update, this starts the pulse whenever count reaches highlightCounter, even with
    /// highlightOnCount off, and it keeps the current tint. count must be a valid index into
    /// textures for Show.
    /// </summary>
    public void ResetIntermediate(int count)
    {
        foreach (GUIItemData data in textures)
        {
            data.type = GUIItemData.Type.Image;
            data.rect = rect;
            Rect r = new Rect(0, 0, rect.width, rect.height);
            data.InitTextureRect(r);
        }

        nCount = count;
        ping = false;
        pong = false;
        time = 0f;
        StartCount = false;
        if (nCount >= highlightCounter)
        {
            StartCount = true;
            ping = true;
            time = 0f;
            pong = false;
        }
    }
	public void Reset()
	{
		foreach(GUIItemData data in textures)
		{
			data.type = GUIItemData.Type.Image;
			data.rect = rect;
            Rect r = new Rect(0,0,rect.width,rect.height);
            data.InitTextureRect(r);
		}

		nCount = 0;
        ping = false;
        pong = false;
        time = 0f;
        StartCount = false;
        guiColor = Color.white;
	}
	
	/// <summary>
	/// The tint is applied only around this image and the caller's GUI.color is restored
	/// afterwards.
	/// </summary>
	public void Show()
	{
        Color prevColor = GUI.color;
        GUI.color = guiColor;
		textures[nCount].Show();
        GUI.color = prevColor;
	}
	
	/// <summary>
	/// ShowPrev and ShowNext keep nCount between 0 and textures.Length - 1.
	/// </summary>
	public void ShowPrev()
	{
		nCount--;
		if(nCount < 0)
			nCount = 0;
	}
	
	public void ShowNext()
	{
		nCount++;
		if(nCount >= textures.Length)
			nCount = textures.Length - 1;
	}
}
