/*
 * Fades a texture in over 1/Speed seconds, holds it opaque for about one second, then fades it out
 * the same way. Start zeroes alpha and launches Fade, and OnGUI draws with that alpha in the
 * shared GameStateManager matrix.
 */
using UnityEngine;
using System.Collections;

public class AchievementFlash : MonoBehaviour
{


	public Rect ImageRect;
	public Texture GreenFlashUp;
	public Color color;
	private float t = 0;
    public float Speed = 1.5f;
	
	// Use this for initialization
	void Start ()
	{
		color.a = 0.0f;
		StartCoroutine("Fade");
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnGUI()
	{
		Matrix4x4 tmpMatrix = GUI.matrix;
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		
		GUI.color = color;
		GUI.DrawTexture(ImageRect, GreenFlashUp);
		
		GUI.matrix = tmpMatrix;
	}	
	
	IEnumerator Fade()
	{
		while (color.a<1)
		{
			// With Speed 1.5, t reaches 1 after about 0.67 s; Lerp clamps, so the loop ends at
			// alpha 1.
			t += Time.deltaTime * Speed;
			color.a = Mathf.Lerp(0f, 1f, t);
			yield return new WaitForEndOfFrame();
		}
		
		color.a = 1; 
		
		float step = 1f;
		while (step>0)
		{
			step -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		t = 0;
		while (color.a> 0)
		{
			t += Time.deltaTime * Speed;
			color.a = Mathf.Lerp(1f, 0f, t);
			yield return new WaitForEndOfFrame();
		}
		color.a = 0;
		yield return new WaitForEndOfFrame();
	}
}
