/*
 * Splash screen kept across scene loads. One second after start it plays a sound and scales from
 * fromScale to toScale. It then shows a loading label with animated dots, starts loading nextLevel
 * in the background once, and keeps cycling the dots.
 */
using UnityEngine;


public class SplashSceen : MonoBehaviour 
{
	
	public Vector3 fromScale;
	public Vector3 toScale;
	
	bool animate1;
	bool animate2;
	float	t;
	
	public float Speed1, Speed2;
	public AudioSource audioSource;
	
	public AudioClip clip;
	
	public TextLabel text;
	public GUIItemData loading;
	
	public int nextLevel;
	
	bool showLoading;
	
	string dots = "...";
	float pauseTime;
	bool loaded = false;
	
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
		
		t = 0f;
		
		Invoke("StartAnimation", 1);
		
		loading.content.text = "Loading";
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(animate1)
		{
			t += Time.deltaTime * Speed1;
			
			transform.localScale = Vector3.Lerp(fromScale, toScale, t);
			
			if(t >= 1f)
			{
				animate1 = false;
				text.SetText(dots);
				pauseTime = 0;
				showLoading = true;
			}
		}
		else
		{
			// Runs once the scale animation has reached 1.
			if(t >= 1f)
			{
				text.TextLabelUpdate();
				
				// When the label text is as long as the dots string, the level load starts (only
				// once, guarded by loaded), and after a 0.5 s hold the dots are reset so the cycle
				// repeats.
				if(text.data.content.text.Length == dots.Length)
				{
					if(!loaded)
					{
						Application.LoadLevelAsync(nextLevel);
						loaded = true;
					}
				
					pauseTime += Time.deltaTime;
					
					if(pauseTime >= 0.5f)
					{
						pauseTime = 0;
						text.SetText(dots);
					}
				}
			}
		}
	}
	
	void OnGUI()
	{
		if(showLoading)
		{
			GUI.matrix = GameStateManager.Instance.TRSMatrix;
			loading.Show();
			text.Show();
		}
	}
	
	void StartAnimation()
	{
		animate1 = true;
		
		audioSource.PlayOneShot(clip);
	}
}
