/*
 * Page-turning scene: the next and previous buttons open or close PageCurl pages in order. The
 * first next press also moves the camera from its start pose to its end pose. Turning the last
 * page enables the end object half a second later and hides this one.
 */
using UnityEngine;


public class SceneGUI : MonoBehaviour 
{
	public PageCurl[] pages;
	
	int curPage = 0;
	
	public GUIItemData nextPage;
	public GUIItemData prevPage;
	
	
	public GameObject endSceneObject; 
	
	public AudioSource audioSource;
	public AudioClip click;
	
	
	public Vector3 fromCameraRotation;
	public Vector3 toCaameraRotation;
	
	public Vector3 fromCameraPosition;
	public Vector3 toCaameraPosition;
	
	public float fromFOV;
	public float toFOV;
	
	public bool animate;
	public float Speed;
	float t = 0;
	bool coverPage = false;
	
	// Use this for initialization
	void Start () 
	{
		nextPage.RegisterOnClick(OnNextPage);
		prevPage.RegisterOnClick(OnPrevPage);
	}
	
	void  OnNextPage()
	{
		GameStateManager.Instance.PlaySound(click);
		
		if(!coverPage)
			animate = true;
		
		// curPage counts opened pages; with 3 pages, the third press opens index 2, curPage
		// becomes 3 and the end object is scheduled.
		if(curPage <= pages.Length - 1)
		{
			pages[curPage].OpenPage();
			curPage++;
		}
		
		if(curPage == pages.Length)
			Invoke("ActivateEndObject", .5f);
		
	
	}
	
	void  OnPrevPage()
	{
		GameStateManager.Instance.PlaySound(click);
		
		if(curPage >= 1)
		{
			curPage--;
			pages[curPage].ClosePage();
		}
	}
	
	public Camera currentCamera;
	
	void Update()
	{
		if(animate)
		{
			t += Time.deltaTime * Speed;
			
			currentCamera.fieldOfView = Mathf.Lerp(fromFOV, toFOV, t);
			
			// Position and Euler angles are interpolated as vectors with Slerp; t past 1 is
			// clamped by these lerps, so the last frame lands on the end pose.
			currentCamera.transform.position = Vector3.Slerp(fromCameraPosition, toCaameraPosition, t);
			currentCamera.transform.rotation = Quaternion.Euler(Vector3.Slerp(fromCameraRotation, toCaameraRotation, t));
			
			if(t >= 1f)
				animate = false;
			
			// Once set, later next presses no longer restart the camera move.
			coverPage = true;
		}
	}
	
	void  OnGUI()
	{
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		
		// Buttons are hidden during the camera move, and previous appears only once two or more
		// pages are open.
		if(!animate)
		{
			if(curPage < pages.Length)
				nextPage.Show();
			
			if(curPage > 1)
				prevPage.Show();
		}
	}
	
	void ActivateEndObject()
	{
		endSceneObject.SetActive(true);
		
		gameObject.SetActive(false);
	}
}
