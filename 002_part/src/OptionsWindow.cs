/*
 * Runs the options screen: control type, advanced controls, three volume sliders on a 0 to 1000
 * scale, and help and credit overlays. OnEnable copies the current profile's settings into the
 * widgets, OnGUI lets the sliders change the local volume fields, and LateUpdate detects each
 * change, applies it to the matching audio sources and plays a preview. OnBackButton writes all
 * three volumes to the profile, saves every profile and returns to the in-game gui or the main
 * menu. A current profile must exist, because OnEnable and several handlers dereference it without
 * a check.
 */
using UnityEngine;
public class OptionsWindow : MonoBehaviour 
{
    public GUIItemData BackgroundData;

    public GUIItemData CaliberateButton;
    public GUIItemData HelpButton;
    public GUIItemData CreditButton;

    public GUIItemData ControlTypeLable;

    public GUIItemData SAE;
    public GUIItemData ISO;

    public GUIItemData CheckBoxAdvanceControls;

    public GUIItemData BackButton;

    // Help Image
    bool showHelpImage = false;
    /// <summary>
    /// Help has two pages shown in turn, SAE then ISO, each with its own back button.
    /// </summary>
    bool showISOHelpImage = false;
    public GUIItemData HelpImageSAE;
    public GUIItemData HelpImageISO;
    public GUIItemData HelpImageBackButon;
    public GUIItemData HelpImageNextButon;
    public GUIItemData HelpImageISOBackButon;

    // Credit Image
    bool showCreditImage = false;
    public GUIItemData CreditsImage;
    public GUIItemData CreditImageBackButon;

    /// <summary>
    /// MainWindow.Start sets this to the main menu object, which OnBackButton reactivates.
    /// </summary>
    public GameObject MainMenuObject;
    public GameObject CalliberationWindow;
    
    #region SoundModifiers
    public GUIItemData SoundFXLable;
    public Rect rcSoundFXSlider;
    public AudioClip SoundFX;
    /// <summary>
    /// The volume fields hold slider values from 0 to 1000 and are divided by 1000 for
    /// AudioSource.volume, so 600 plays at 0.6.
    /// </summary>
    public float SoundFXVolume;


    public GUIItemData MusicFXLable;
    public Rect rcMusicFXSlider;
    public AudioClip MusicFX;
    public float MusicFXVolume;

    public GUIItemData EngineFXLable;
    public Rect rcEngineFXSlider;
    public AudioClip EngineFX;
    public float EngineFXVolume;

    #endregion

    public GUISkin optionsSkin;

    /// <summary>
    /// Slider values from the previous frame, which LateUpdate compares against to detect a drag.
    /// </summary>
    float oldEFXV;
    float oldSFXV;
    float oldMFXV;

    /// <summary>
    /// playingAudioClip and t, the time since the last preview began, let a new preview stop the
    /// previous one while its clip length has not yet elapsed.
    /// </summary>
    AudioClip playingAudioClip;

    public AudioSource backGroundAudioSource;
    public AudioSource[] ExcavatorSounds;

    float t = 0f;
    bool playing = false;

    /// <summary>
    /// SAE and ISO act as a radio pair. Each toggle writes the control type into the profile and
    /// sets the other box to the opposite, so turning SAE off selects ISO.
    /// </summary>
    void OnToggleSAE(bool val)
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        if (val)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type = OptionsData.ControlType.SAE;
            ISO.bVal = false;
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type = OptionsData.ControlType.ISO;
            ISO.bVal = true;
        }
    }

    void OnToggleISO(bool val)
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        if (val)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type = OptionsData.ControlType.ISO;
            SAE.bVal = false;
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type = OptionsData.ControlType.SAE;
            SAE.bVal = true;
        }
    }

    void OnToggleCheckBoxAdvance(bool val)
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.advancedControls = val;
        CheckBoxAdvanceControls.bVal = val;
    }

    /// <summary>
    /// The flag is set before the calibration window activates, so any OnEnable on that window
    /// already sees it.
    /// </summary>
    void OnCaliberate()
    {
        MonoSingleton<GameStateManager>.Instance.CalibrationFromOptionsWindow = true;
        CalliberationWindow.SetActive(true);
        gameObject.SetActive(false);
    }
    
    void OnHelpButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        showHelpImage = true;
    }

    void OnCreditsButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        showCreditImage = true;
    }

    /// <summary>
    /// Commits the slider values to the profile and saves all profiles, even when nothing changed.
    /// It returns to the in-game gui when that gui has options set, and otherwise to MainMenuObject
    /// if it is inactive. The window deactivates itself in every case.
    /// </summary>
    void OnBackButton()
    {
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume = SoundFXVolume;
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume = MusicFXVolume;
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.ExcavatorVolume = EngineFXVolume;
		backGroundAudioSource.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume / 1000;
        MonoSingleton<GameStateManager>.Instance.profileManager.SaveProfiles();
        if (MonoSingleton<GameStateManager>.Instance.gui)
        {
            if (MonoSingleton<GameStateManager>.Instance.gui.options)
            {
                MonoSingleton<GameStateManager>.Instance.gui.BackFromOptionWindow();
            }
            else
            {
                if (!MainMenuObject.activeSelf)
                {
                    MainMenuObject.SetActive(true);
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (!MainMenuObject.activeSelf)
            {
                MainMenuObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
		gameObject.SetActive(false);
		
    }
    
    /// <summary>
    /// Shared by both help pages. From the SAE page it closes help; from the ISO page, where
    /// showHelpImage is false, it goes back to the SAE page.
    /// </summary>
    void OnHelpBackButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        if (showHelpImage)
        {
            showHelpImage = false;
            showISOHelpImage = false;
        }
        else
        {
            showISOHelpImage = false;
            showHelpImage = true;
        }
        
    }

    void OnHelpNextButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        showISOHelpImage = true;
        showHelpImage = false;
    }

    void OnCreditsBackButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(audio.clip);
        showCreditImage = false;
    }

	// Use this for initialization
	void Start () 
	{
		BackgroundData.ImageRect = new Rect(0, 0, BackgroundData.rect.width, BackgroundData.rect.height);
        CreditButton.SetSkin(optionsSkin);
        SoundFXLable.SetSkin(optionsSkin);
        MusicFXLable.SetSkin(optionsSkin);
        EngineFXLable.SetSkin(optionsSkin);
        SAE.SetSkin(optionsSkin);
        ISO.SetSkin(optionsSkin);
        
		CaliberateButton.RegisterOnClick(OnCaliberate);
		HelpButton.RegisterOnClick(OnHelpButton);
		CreditButton.RegisterOnClick(OnCreditsButton);
		BackButton.RegisterOnClick(OnBackButton);
        HelpImageBackButon.RegisterOnClick(OnHelpBackButton);
        HelpImageNextButon.RegisterOnClick(OnHelpNextButton);
        HelpImageISOBackButon.RegisterOnClick(OnHelpBackButton);
        CreditImageBackButon.RegisterOnClick(OnCreditsBackButton);

        // Toggles report through handlers registered here, while OnEnable sets their bVal directly
        // from the profile.
        SAE.RegisterOnToggle(OnToggleSAE);
        ISO.RegisterOnToggle(OnToggleISO);
        CheckBoxAdvanceControls.RegisterOnToggle(OnToggleCheckBoxAdvance);
	}

    /// <summary>
    /// Reloads the sliders from the profile each time the window opens and copies them into the old
    /// values too, so LateUpdate sees no change and plays no preview on opening.
    /// </summary>
    void OnEnable()
    {
        MusicFXVolume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.musicVolume;
        SoundFXVolume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume;
        EngineFXVolume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.ExcavatorVolume;
        
        oldEFXV = EngineFXVolume;
        oldMFXV = MusicFXVolume;
        oldSFXV = SoundFXVolume;

        audio.PlayOneShot(audio.clip);
        audio.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume/1000;
        // Any control type other than SAE shows as ISO.
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type == OptionsData.ControlType.SAE)
        {
            SAE.bVal = true;
            ISO.bVal = false;
        }
        else
        {
            SAE.bVal = false;
            ISO.bVal = true;
        }
        CheckBoxAdvanceControls.bVal = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.advancedControls;
    }

    /// <summary>
    /// Only one layer is drawn per pass, in the order SAE help, ISO help, credits, then the main
    /// panel, so the sliders cannot change while an overlay is open.
    /// </summary>
    public void OnGUI()
    {
        GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;
        if (showHelpImage)
        {
            HelpImageSAE.Show();
            HelpImageBackButon.Show();
            HelpImageNextButon.Show();
        }
        else
            if (showISOHelpImage)
            {
                HelpImageISO.Show();
                HelpImageISOBackButon.Show();
            }
            else
                if (showCreditImage)
                {
                    CreditsImage.Show();
                    CreditImageBackButon.Show();
                }
                else
                {
                    GUISkin prevSkin = GUI.skin;
                    GUI.skin = optionsSkin;

                    BackgroundData.Show();

                    CaliberateButton.Show();
                    HelpButton.Show();
                    CreditButton.Show();
                    BackButton.Show();

                    ControlTypeLable.Show();

                    SAE.Show();
                    ISO.Show();

                    CheckBoxAdvanceControls.Show();

                    SoundFXLable.Show();
                    MusicFXLable.Show();
                    EngineFXLable.Show();

                    // The top value is 1000 and the bottom is 0, so dragging up raises the volume.
                    SoundFXVolume = GUI.VerticalSlider(rcSoundFXSlider, SoundFXVolume, 1000, 0);

                    MusicFXVolume = GUI.VerticalSlider(rcMusicFXSlider, MusicFXVolume, 1000, 0);

                    EngineFXVolume = GUI.VerticalSlider(rcEngineFXSlider, EngineFXVolume, 1000, 0);

                    GUI.skin = prevSkin;
                }
    }

    public void LateUpdate()
    {
        t += Time.deltaTime;

        // Each changed slider stops a preview that is still playing and sets audio.volume. When
        // several sliders change in one frame the later branch's volume wins, and the engine
        // branch is last. A sound-effects change also goes into the profile and to the
        // GameStateManager's audio source.
        if (oldSFXV != SoundFXVolume)
        {
            if (playing)
            {
                if (t < playingAudioClip.length)
                    audio.Stop();
                playing = false;
            }
            audio.volume = SoundFXVolume/1000;
            audio.PlayOneShot(SoundFX);
            playingAudioClip = SoundFX;
            playing = true;
            t = 0f;
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume = SoundFXVolume;
            MonoSingleton<GameStateManager>.Instance.audio.volume = audio.volume;
        }

        // A music change only adjusts the background source and plays no preview. The value
        // reaches the profile in OnBackButton.
        if (oldMFXV != MusicFXVolume)
        {
            if (playing)
            {
                if (t < playingAudioClip.length)
                    audio.Stop();
                playing = false;
            }
            audio.volume = MusicFXVolume/1000;
            playingAudioClip = MusicFX;
            playing = true;
            t = 0f;
            backGroundAudioSource.volume = audio.volume;
        }

        if (oldEFXV != EngineFXVolume)
        {
            if (playing)
            {
                if (t < playingAudioClip.length)
                    audio.Stop();
                playing = false;
            }
            audio.volume = EngineFXVolume/1000;
            playingAudioClip = EngineFX;
            playing = true;
            t = 0f;
            // When excavator sources exist, their volume is set and stored in the profile with no
            // preview. Without them, EngineFX plays as the preview.
            if (ExcavatorSounds.Length > 0)
            {
                foreach (AudioSource src in ExcavatorSounds)
                {
                    src.volume = audio.volume;
                }
                MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.ExcavatorVolume = EngineFXVolume;
            }
            else
                audio.PlayOneShot(EngineFX);

        }

        // The old values are taken once a frame, after the checks, so a drag in any of the frame's
        // OnGUI passes (the repaint pass too) shows as a difference here.
        oldSFXV = SoundFXVolume;
        oldMFXV = MusicFXVolume;
        oldEFXV = EngineFXVolume;
	}
}
