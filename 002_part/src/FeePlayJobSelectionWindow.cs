/*
 * A Unity menu window that offers three bonus levels, a back button and a locked-level notice.
 * OnEnable reads the lock flags for job entries 6 to 8 of the current profile. A locked bonus
 * button shows the Locked texture and sends clicks to OnLocked. An unlocked one starts a
 * three-second wait and then loads its scene index. OnGUI draws only one state at a time, checked
 * in this order: the loading image, then the locked or under-construction overlay, then the main
 * menu.
 */
using UnityEngine;
using System.Collections;

public class FeePlayJobSelectionWindow : MonoBehaviour 
{
	public GUIItemData BackGroundData;
	public GUIItemData Bonus1;
	public GUIItemData Bonus2;
	public GUIItemData Bonus3;
	public GUIItemData BackButton;

	public GUIItemData UnderConstructionBackground;
	public GUIItemData UnderConstructionBackButton;
	public Texture Locked;
	/// <summary>
	/// Either this flag or showlocked switches OnGUI to the overlay; OnConstructionBack clears
	/// both.
	/// </summary>
	bool underConstruction = false;
	bool showlocked = false;

	public LevelSelectWindow levelWindow;

	bool showLoading = false;
	public GUIItemData LoadingImageISO;
	public GUIItemData LoadingImageSAE;

	public int toutorialLevelIndex = 0;
	public int SandboxIndex;

	public int Bonus1Index;
	public int Bonus2Index;
	public int Bonus3Index;
	
	int[] lockedBonus = new int[3];

	void OnBonus1()
	{
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(Bonus1Index));
	}
	void OnBonus2()
	{
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(Bonus2Index));
	}
	void OnBonus3()
	{
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(Bonus3Index));
	}
	void OnBackButton()
	{
		levelWindow.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
	void OnConstructionBack()
	{
		underConstruction = false;
		showlocked = false;
	}
	void OnLocked()
	{
		UnderConstructionBackground.content.text = "Level is Locked";
		showlocked = true;
	}

	void OnEnable()
	{
		// The stored volume is on a 0 to 1000 scale, so 500 becomes 0.5.
		audio.volume =  GameStateManager.Instance.profileManager.GetCurrentProfile().options.soundFXVolume / 1000.0f;
		audio.PlayOneShot(audio.clip);
		
		lockedBonus[0] = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[6].locked;
		lockedBonus[1] = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[7].locked;
		lockedBonus[2] = GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[8].locked;
		
		if(lockedBonus[0] != 0)
		{
			// Locked buttons go image-only so the lock texture replaces the label; unlocked ones
			// switch back to text-only rather than clearing the image.
			Bonus1.content.image = Locked;
			Bonus1.style.imagePosition = ImagePosition.ImageOnly;
			Bonus1.RegisterOnClick(OnLocked);
		}
		else
		{
			Bonus1.style.imagePosition = ImagePosition.TextOnly;
			Bonus1.RegisterOnClick(OnBonus1);
		}
		
		if(lockedBonus[1] != 0)
		{
			Bonus2.content.image = Locked;
			Bonus2.style.imagePosition = ImagePosition.ImageOnly;
			Bonus2.RegisterOnClick(OnLocked);
		}
		else
		{
			Bonus2.style.imagePosition = ImagePosition.TextOnly;
			Bonus2.RegisterOnClick(OnBonus2);
		}
		
		if(lockedBonus[2] != 0)
		{
			Bonus3.content.image = Locked;
			Bonus3.style.imagePosition = ImagePosition.ImageOnly;
			Bonus3.RegisterOnClick(OnLocked);
		}
		else
		{
			Bonus3.style.imagePosition = ImagePosition.TextOnly;
			Bonus3.RegisterOnClick(OnBonus3);
		}
		
		
	}
	void Start()
	{
		BackButton.RegisterOnClick(OnBackButton);
		UnderConstructionBackButton.RegisterOnClick(OnConstructionBack);
		
		// On first activation OnEnable has already run, so it runs twice. RegisterOnClick assigns
		// rather than adds, so the handlers are replaced, not stacked.
		OnEnable();
	}
	
	void OnGUI()
	{
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		if(showLoading)
		{
			// ISO and SAE players see different loading images.
			if(GameStateManager.Instance.profileManager.GetCurrentProfile().options.type == OptionsData.ControlType.ISO)
			{
				LoadingImageISO.Show();
			}
			else
			{
				LoadingImageSAE.Show();
			}
		}
		else if(underConstruction || showlocked)
		{
			UnderConstructionBackground.Show();
			UnderConstructionBackButton.Show();
		}
		else
		{
			BackGroundData.Show();
			Bonus1.Show();
			Bonus2.Show();
			Bonus3.Show();
			BackButton.Show();
		}
	}

	/// <summary>
	/// Counts down three seconds of frame time (about 180 frames at 60 fps) before starting the
	/// asynchronous load by build index.
	/// </summary>
	IEnumerator FadeOutOnLoad(int level)
	{
		float step = 3.0f;
		while(step > 0.0f)
		{
			step -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return null;
		Application.LoadLevelAsync(level);
	}
}
