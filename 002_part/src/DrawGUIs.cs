/*
 * Draws on-screen hints: a pinch and hand graphic for camera help and a rotated arrow for tilt
 * help, each switched by its own flag and skipped while paused. Fade pulses the alpha used by
 * every draw, and Animate pulses the pinch graphic's width; both coroutines advance the same field
 * t and reset it to zero at the end of each phase.
 */
using UnityEngine;
using System.Collections;

public class DrawGUIs : MonoBehaviour 
{
	public bool isCameraIndication;
	
	public Texture2D PinchTexture;
	
	public Rect PinchRect;
	
	public Texture2D HandTexture;
	
	public Rect HandRect;
	
	public bool isAccelerometerIndication;
	
	public Texture ArrowPointerTexture;
	
	public Rect ArrowPointRect;
	
	public int ArrowRotationAngle;
	
	float ArrowsInitWidth;
	
	float t = 0;
	public float Speed = 1.5f;
	Color color = Color.white;
	
	// Use this for initialization
	void Start () 
	{
		// Remembers the starting pinch width so Animate can shrink it by 50 and return to it.
		ArrowsInitWidth = PinchRect.width;
	}
	
	IEnumerator Fade()
	{
		// Alpha goes from 0.5 to 1 over about one second, then back to 0.5; t is reset between
		// phases so each Lerp starts from zero. Example: at t = 0.5 in the first phase alpha is
		// 0.75.
		while(color.a < 1f)
		{
			t += Time.deltaTime;
			
			color.a = Mathf.Lerp(0.5f, 1, t);
			
			yield return new WaitForEndOfFrame();
		}
		
		color.a = 1f;
		t = 0; 
		
		
		while(color.a > 0.5f)
		{
			t += Time.deltaTime;
			
			color.a = Mathf.Lerp(1f, 0.5f, t);
			
			yield return new WaitForEndOfFrame();
		}
		
		color.a = 0.5f;
		t = 0; 
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator Animate()
	{
		// Each leg takes about 0.83 s because t grows 1.2 times faster than real time. Example: a
		// start width of 200 shrinks to 150 and grows back to 200.
		while(PinchRect.width > ArrowsInitWidth - 50)
		{
			t += Time.deltaTime * 1.2f ;
			
			PinchRect.width = Mathf.Lerp(ArrowsInitWidth, ArrowsInitWidth - 50, t);
			
			yield return new WaitForEndOfFrame();
		}
		
		PinchRect.width = ArrowsInitWidth - 50;
		t = 0;
		
		while(PinchRect.width < ArrowsInitWidth)
		{
			t += Time.deltaTime * 1.2f;
			
			PinchRect.width = Mathf.Lerp(ArrowsInitWidth - 50, ArrowsInitWidth, t);
			
			yield return new WaitForEndOfFrame();
		}
		
		PinchRect.width = ArrowsInitWidth;
		t = 0; 
	}
	
	
	void OnGUI()
	{
		if(GameStateManager.Instance.IsPaused())
			return;
		
		
		// Set before both branches so the pulsing alpha tints every texture drawn here.
		GUI.color = color;
		
		if(isCameraIndication)
		{
			
				Matrix4x4 origMx = GUI.matrix;
			
				// The game state's matrix scales the fixed rects; the original matrix is restored
				// afterwards so other OnGUI code is not affected.
				GUI.matrix = GameStateManager.Instance.TRSMatrix;
			
				GUI.DrawTexture(PinchRect, PinchTexture);

				GUI.DrawTexture(HandRect, HandTexture);
			
				GUI.matrix = origMx;
		}
		
		if(isAccelerometerIndication)
		{
				Matrix4x4 origMx = GUI.matrix;
				// Builds its own scale from the game state's horizontal and vertical ratios, then
				// rotates about the top-left corner by ArrowRotationAngle degrees;
				// RotateAroundPivot changes GUI.matrix, which is why the restore below is needed.
				GUI.matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, new Vector3(GameStateManager.Instance.horizRatio, GameStateManager.Instance.vertRatio, 1f));
			
				GUIUtility.RotateAroundPivot(ArrowRotationAngle, new Vector2(0, 0));
				GUI.DrawTexture(ArrowPointRect, ArrowPointerTexture);
				GUI.matrix = origMx;
		}
	}
}
