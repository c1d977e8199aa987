/*
 * Draws an end-of-job texture and a back button in the shared GUI matrix; the click handler
 * registered in Start loads level mainLevel asynchronously.
 */
using UnityEngine;

public class LastJob : MonoBehaviour
{
	public GUIItemData EndJobTexture;
	public GUIItemData BackButton;
	
	public int mainLevel;

	void OnBackButton()
	{
		Application.LoadLevelAsync(mainLevel);
	}
	
	// Use this for initialization
	void Start ()
	{
		BackButton.RegisterOnClick(new GUIItemData.OnClick(OnBackButton));
	}
	
	void OnGUI()
	{
		Matrix4x4 tmpMatrix = GUI.matrix;
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		(EndJobTexture).Show();
		(BackButton).Show();
		GUI.matrix = tmpMatrix;		
	}
}
