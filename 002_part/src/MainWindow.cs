/*
 * Drives the main menu and its profile panel through Unity's immediate-mode GUI. Start wires
 * GUIItemData clicks to the handlers, and OnGUI draws the profile panel while showProfile is set
 * and the menu otherwise. LateUpdate refreshes profileSelected and the scroll height that the next
 * OnGUI uses. Every profile action goes through the ProfileManager held by the GameStateManager
 * singleton, so its list and current profile are the state shared with the other windows. Menu
 * buttons switch screens by activating the target window's GameObject and deactivating this one.
 * OnEnable does the same at once when a restart flag is set.
 */
using UnityEngine;

public class MainWindow : MonoBehaviour
{
	
	public GUIItemData mainWindow;
	public GUIItemData Play;
	public GUIItemData AchievementsButton;
	public GUIItemData	Options;
	public GUIItemData	SetProfile;
	public GUIItemData WelcomeMessage;
	public GUIItemData FacebookButton;
	public GUIItemData TwitterButton;
	public AchievementsWindow achievementsWindow;
    public LevelSelectWindow levelSelectorWindow;
    public OptionsWindow optionsWindow;
    public JobSelectionWindow jobSelectionWindow;
    public FeePlayJobSelectionWindow freeplaySelectionWindow;
    /// <summary>
    /// True only when a current profile with a non-empty name exists. LateUpdate recomputes it each
    /// frame and OnGUI reads it to choose the menu layout.
    /// </summary>
    private bool profileSelected = false;
    /// <summary>
    /// Chooses between the profile panel and the main menu in OnGUI. The Set Profile button and the
    /// no-profile Play button set it, and OnSelectProfile clears it.
    /// </summary>
    private bool showProfile = false;

    public GUIItemData Background;
	public GUIItemData SelectProfile;
	public GUIItemData DeleteProfile;
	public GUIItemData CreateNew;
	public GUIItemData DeleteAll;

    public GUIItemData TextField;
	public GUIItemData Done;

	public Rect rcTextField;
	/// <summary>
	/// Name shown in and edited through the profile text field. OnSelectProfile also uses it as the
	/// key to pick a profile, and OnDone uses it as the name of a new one.
	/// </summary>
	public string text;

    public Rect lableRect;
    public float yMargin;
    public Rect rectScrollView;
    public Rect viewRect;
    public Vector2 scrollPos;

    public GUISkin profileSkin;

    public AudioClip backgroundAudioClip;
    public AudioSource backgroundAudioSource;
	
    /// <summary>
    /// keyboard is opened only by OnCreateNew, and TextFieldEnable is set at the same moment, so
    /// OnDone and the mobile branch of OnGUI can rely on it existing while the field is shown.
    /// </summary>
    TouchScreenKeyboard keyboard;
    bool TextFieldEnable = false;
	/// <summary>
	/// Selects by name rather than by index, which records the index as lastActiveProfile before
	/// saving, so the choice survives the next LoadProfiles. Toggling a row in OnGUI only selects
	/// in memory; this handler persists the choice and closes the panel.
	/// </summary>
	void OnSelectProfile()
	{
		audio.PlayOneShot(audio.clip);
        MonoSingleton<GameStateManager>.Instance.profileManager.SetProfile(text);
		MonoSingleton<GameStateManager>.Instance.profileManager.SaveProfiles();
		showProfile = false;
	}

	void OnDeleteProfile()
	{
		// Does nothing without a current profile. DeleteProfile saves -1 as the last active index,
		// so the reload that follows leaves no profile current, and the name field is cleared to
		// match.
		if(MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile()!= null)
        {
		    audio.PlayOneShot(audio.clip);
            MonoSingleton<GameStateManager>.Instance.profileManager.DeleteProfile();
		    text = string.Empty;
            MonoSingleton<GameStateManager>.Instance.profileManager.LoadProfiles();
		}
	}
	
	void OnCreateNew()
	{
		// The guard keeps a second click from replacing the open keyboard and wiping the text in
		// the middle of entry.
		if(TextFieldEnable == false)
        {
		    TextFieldEnable = true;
		    text = string.Empty;
            keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false);
        }
	}

	void OnDone()
	{
		// An empty name creates nothing, but the field and keyboard still close. CreateNew's
		// return value is not checked, so a taken name or a sixth profile is dropped silently, and
		// the save runs either way.
		if(text.Length > 0)
		{
			audio.PlayOneShot(audio.clip);
            MonoSingleton<GameStateManager>.Instance.profileManager.CreateNew(text);
            MonoSingleton<GameStateManager>.Instance.profileManager.SaveProfiles();
		}
		TextFieldEnable = false;
        keyboard.active = false;
	}
	
	void OnDeleteAll()
	{
        // DeleteAll wipes every PlayerPrefs key, so the following LoadProfiles reads a profile
        // count of 0 and leaves the list empty with no current profile.
        MonoSingleton<GameStateManager>.Instance.profileManager.DeleteAll();
        MonoSingleton<GameStateManager>.Instance.profileManager.LoadProfiles();
		text = string.Empty;
		audio.PlayOneShot(audio.clip);
	}
	
	public void OnFaceBookButton()
	{
		Application.OpenURL("http://www.facebook.com/ExampleStudioPage");
        audio.PlayOneShot(audio.clip);
	}

	public void OnTwitterButton()
	{
		Application.OpenURL("http://www.twitter.com/ExampleStudioPage");
        audio.PlayOneShot(audio.clip);
	}
	
	public void OnPlay()
	{
        levelSelectorWindow.gameObject.SetActive(true);
        gameObject.SetActive(false);
	}
	
	/// <summary>
	/// OptionsWindow returns here by reactivating MainMenuObject, which Start points at this
	/// object, so OnEnable runs again on the way back.
	/// </summary>
	public void OnOptions()
	{
        optionsWindow.gameObject.SetActive(true);
        gameObject.SetActive(false);
	}
	
	public void OnAchievements()
	{
        achievementsWindow.gameObject.SetActive(true);
        gameObject.SetActive(false);
	}
	
	public void OnSetProfile()
	{
		audio.PlayOneShot(audio.clip);
		showProfile = true;
	}

    /// <summary>
    /// Runs on every activation, including the first, before Start.
    /// </summary>
    public void	OnEnable()
    {
        audio.PlayOneShot(audio.clip);
        if (!backgroundAudioSource.isPlaying)
        {
            backgroundAudioSource.Play();
        }
        backgroundAudioSource.clip = backgroundAudioClip;
        // Profiles are reloaded on each activation, then the stored volumes are applied. They are
        // kept on a 0 to 1000 scale, so a soundFXVolume of 250 gives audio.volume 0.25. Without a
        // current profile both sources play at full volume.
        MonoSingleton<GameStateManager>.Instance.profileManager.LoadProfiles();
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile() != null)
        {
            audio.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume / 1000;
            backgroundAudioSource.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume / 1000;
        }
        else
        {
            audio.volume = 1f;
            backgroundAudioSource.volume = 1;
        }

        // Restart flags are checked in a fixed order: restarted first, then LevelSelectRestarted,
        // then FreePlayRestarted. The first one set picks the window to open. All three are
        // cleared so the redirect happens once, and the menu deactivates itself at once.
        if (MonoSingleton<GameStateManager>.Instance.restarted)
        {
            jobSelectionWindow.gameObject.SetActive(true);
            MonoSingleton<GameStateManager>.Instance.restarted = false;
            MonoSingleton<GameStateManager>.Instance.FreePlayRestarted = false;
            MonoSingleton<GameStateManager>.Instance.LevelSelectRestarted = false;
            gameObject.SetActive(false);
        }
        else
            if (MonoSingleton<GameStateManager>.Instance.LevelSelectRestarted)
            {
                levelSelectorWindow.gameObject.SetActive(true);
                MonoSingleton<GameStateManager>.Instance.restarted = false;
                MonoSingleton<GameStateManager>.Instance.FreePlayRestarted = false;
                MonoSingleton<GameStateManager>.Instance.LevelSelectRestarted = false;
                gameObject.SetActive(false);
            }
            else
                if (MonoSingleton<GameStateManager>.Instance.FreePlayRestarted)
                {
                    freeplaySelectionWindow.gameObject.SetActive(true);
                    MonoSingleton<GameStateManager>.Instance.restarted = false;
                    MonoSingleton<GameStateManager>.Instance.FreePlayRestarted = false;
                    MonoSingleton<GameStateManager>.Instance.LevelSelectRestarted = false;
                    gameObject.SetActive(false);
                }
    }
    // Use this for initialization
    void Start () 
	{
		// Hides the sub-windows so only the menu starts visible, and hands the options window this
		// object as its way back.
		achievementsWindow.gameObject.SetActive(false);
		optionsWindow.gameObject.SetActive(false);
        levelSelectorWindow.gameObject.SetActive(false);
		profileSelected = false;
        TextFieldEnable = false;
        if (!backgroundAudioSource.isPlaying)
        {
            backgroundAudioSource.Play();
        }
        optionsWindow.MainMenuObject = gameObject;

		 
		Play.RegisterOnClick(OnPlay);
		AchievementsButton.RegisterOnClick(OnAchievements);
		Options.RegisterOnClick(OnOptions);
		SetProfile.RegisterOnClick(OnSetProfile);
        FacebookButton.RegisterOnClick(OnFaceBookButton);
        TwitterButton.RegisterOnClick(OnTwitterButton);

		achievementsWindow.gameObject.SetActive(false);
		optionsWindow.gameObject.SetActive(false);
        levelSelectorWindow.gameObject.SetActive(false);
		profileSelected = false;

        // Pre-fills the name field with the current profile's name, so Select on an untouched
        // panel reselects the same profile.
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile() != null)
			text = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().userName;
		
        // The profile panel controls share profileSkin, which OnGUI also makes the active skin
        // while the panel is drawn.
        Background.SetSkin(profileSkin);
        SelectProfile.SetSkin(profileSkin);
        DeleteProfile.SetSkin(profileSkin);
        CreateNew.SetSkin(profileSkin);
        DeleteAll.SetSkin(profileSkin);
		SelectProfile.RegisterOnClick(OnSelectProfile);
		DeleteProfile.RegisterOnClick(OnDeleteProfile);
		CreateNew.RegisterOnClick(OnCreateNew);
		DeleteAll.RegisterOnClick(OnDeleteAll);
        Done.SetSkin(profileSkin);
		Done.RegisterOnClick(OnDone);
	}
	
	void OnGUI()
	{
		// All rects below are in the coordinate space that the shared TRSMatrix transforms to the
		// screen.
		GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;
		if(showProfile)
		{
			// The previous skin is restored at the end of the panel so later GUI drawing is
			// unaffected.
			GUISkin prevSkin = GUI.skin;
			GUI.skin = profileSkin;
			Background.Show();
			SelectProfile.Show();
			DeleteProfile.Show();
			CreateNew.Show();
			DeleteAll.Show();
			if(TextFieldEnable)
			{
				TextField.Show();
				Done.Show();
				// Naming the control and focusing it on every pass keeps keyboard focus in the
				// field. Input is capped at 20 characters.
				GUI.SetNextControlName("MyTextField");
				text = GUI.TextField (rcTextField, text, 20);
				GUI.FocusControl("MyTextField"); 
                // On iOS and Android the touch keyboard's text overwrites what GUI.TextField
                // returned, and its done state submits just as the Done button would.
                if (Application.platform == RuntimePlatform.IPhonePlayer||
                    Application.platform == RuntimePlatform.Android)
                {
                    text = keyboard.text;
                    if (keyboard.done)
                    {
                        OnDone();
                    }
                }
			}
			
            scrollPos = GUI.BeginScrollView(rectScrollView,scrollPos, viewRect,false,false);
            {
                // Rows are stacked from lableRect with a stride of height plus yMargin. With a
                // height of 30 and a yMargin of 5, row 2 sits 70 units below row 0.
                for (int i = 0; i < MonoSingleton<GameStateManager>.Instance.profileManager.profiles.Count; ++i)
                {
                    bool isActive = false;
                    if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile() != null &&
                        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().userName == MonoSingleton<GameStateManager>.Instance.profileManager.profiles[i].userName)
                    {
                        isActive = true;
                    }
                    // isActive is recomputed from the current profile on each pass, so clicking
                    // the active row off is undone on the next pass, and only an off-to-on change
                    // selects. SetProfile(int) does not record lastActiveProfile, so the choice
                    // persists only through OnSelectProfile.
                    bool prev = isActive;
                    Rect rect = lableRect;
                    rect.y += i * (lableRect.height + yMargin);
                    isActive = GUI.Toggle(rect, isActive, MonoSingleton<GameStateManager>.Instance.profileManager.profiles[i].userName);
                    if (isActive && prev != isActive)
                    {
                        MonoSingleton<GameStateManager>.Instance.profileManager.SetProfile(i);
                        text = MonoSingleton<GameStateManager>.Instance.profileManager.profiles[i].userName;
                    }
                }
            }
            GUI.EndScrollView();
            GUI.skin = prevSkin;
		}
		else
		{
			mainWindow.Show();
			
			// profileSelected comes from the last LateUpdate, which required a current profile
			// with a non-empty name, so the welcome text can read that name.
			if(profileSelected)
			{
                WelcomeMessage.content.text = "Welcome " + MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().userName;
				WelcomeMessage.Show();
				SetProfile.Show();
				
				Play.Show();
				AchievementsButton.Show();
				Options.Show();
			}
			else
			{
				WelcomeMessage.content.text = "Welcome To Scoop";
				WelcomeMessage.Show();
				SetProfile.Show();
				// Without a profile, the Play button is drawn with plain GUI.Button instead of
				// Play.Show, so a click opens the profile panel rather than the handler registered
				// in Start.
				if(GUI.Button(Play.rect, Play.content, Play.style))
				{
					OnSetProfile();
				}
			}
			
			FacebookButton.Show();
			TwitterButton.Show();
		}
	}

    void LateUpdate()
    {
        // Cleared first, so that losing the profile or having an empty name turns it off.
        profileSelected = false;
        if(MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile() != null && MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().userName.Length > 0)
			profileSelected = true;
		
		// Content height grows with the list but never falls below the visible area. With 5
		// profiles, a row height of 30 and a margin of 5 it is 5 × 35 + 10 = 185, so a 200-high
		// view stays at 200 and does not scroll.
		viewRect.height = Mathf.Max(rectScrollView.height, (MonoSingleton<GameStateManager>.Instance.profileManager.profiles.Count * (lableRect.height + yMargin)) + 10f);
	}
}
