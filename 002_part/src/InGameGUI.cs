/*
 * Drives the in-game IMGUI HUD and its overlay panels: the menu bar, the Chuks popup, the two
 * shops, the pause menu, the job result screens and the loading screen. Each panel has a public
 * bool flag, and OnGUI reads those flags every frame in a fixed order, so the first true flag wins
 * and only one panel is drawn at a time. Button handlers wired up in Start flip these flags and
 * pause or unpause the game through the GameStateManager singleton. Some handlers also change the
 * current profile (skin, portal keys, scoop credits) and save it. LateUpdate advances the progress
 * bar, health meter and checkpoint animation only while the game is not paused. OnOptionsButton
 * stores the visible flags in tmp fields and BackFromOptionWindow restores them, so the two must
 * be called as a pair.
 */
using UnityEngine;
using System.Collections;

public class InGameGUI : MonoBehaviour
{
    /// <summary>
    /// When true the HUD bar is drawn, and because OnGUI tests this flag first, every panel after
    /// it in the chain stays hidden.
    /// </summary>
    public bool showMenuBar;
	
	/// <summary>
	/// Meter whose nCount is compared with its texture count in ShowNextHealth to decide when the
	/// job fails.
	/// </summary>
	public MultiTexture healthMeter;
	public GUIItemData MenuBar;
	public int Val;

    /// <summary>
    /// Incremental credit label; AddScoopCredits writes the profile total into its oldVal.
    /// </summary>
    public IncrementalLabel scoopCredits;
    public GUIItemData XPValue;
	public ProgressBar progressBar;
	public GUIItemData pauseButton;
	public GUIItemData ChuksMessageButtons;
	public GUIItemData SandboxChecklistButton;
	public GUIItemData shopButton;
    public GUIItemData skipButton;

    // START Chucks Popup
     public GUIItemData ChuksPic;
     public GUIItemData ChuksMessageLableData;
     public AudioClip[] ChuksAudio;
	 public AudioClip clickAudio;
    /// <summary>
    /// The Chuks popup appears only while showMenuBar is false, because of the order of checks in
    /// OnGUI.
    /// </summary>
    public bool showChuksWindow;
    public ChucksWindow chucksWindow;
	public SandboxChecklist sandboxCheckListWindow;
    // END Chucks Popup

    public GUIItemData InGameMenuBackground;
    public GUIItemData InGameStoreBackground;

    public GUIItemData JobSelectionButton;
    public GUIItemData RestrartButton;
    public GUIItemData InGameJobLable;

    public bool showPauseMenu;

    // Load checkpoint
    public bool showSkipButton;
    // Load checkpoint END
	
    //Sandbox Shop Data
    public bool showSandboxShopMenu;
    public bool showJobShopMenu;
    //Common
    public GUIItemData ResumeButton;
    public bool showUnderConstructionWindow;
    public GUIItemData onConstructionBackButton;
    public GUIItemData ShopBackButton;
    public GUIItemData OptionsButton;
    public GUIItemData NexJobtButton;
    public GUIItemData NextJobOnBonusComplete;
    /// <summary>
    /// Viewport of the sandbox shop scroll view; viewArea is the larger content rect that scrolls
    /// inside it.
    /// </summary>
    public Rect rcShopArea;

    /// <summary>
    /// Holds the shop scroll offset between OnGUI calls so the list keeps its position from frame
    /// to frame.
    /// </summary>
    private Vector2 scrollPos;

    public Rect viewArea;
    public GUISkin skin;
	
	//Shop Data
	public GUIItemData ShopKey1;
    public GUIItemData ShopKey2;
    public GUIItemData ShopKey3;
    public GUIItemData ShopKey4;
    public GUIItemData ShopKey5;
	public GUIItemData ShopSkin1;
    public GUIItemData ShopSkin2;
	public GUIItemData ShopItemImage1;
    public GUIItemData ShopItemImage2;
    public GUIItemData ShopItemImage3;
    public GUIItemData ShopItemImage4;
    public GUIItemData ShopItemImage5;
    public GUIItemData ShopItemImage6;
    public GUIItemData ShopItemImage7;

    /// <summary>
    /// Set by OnShopButton from the meteor count; while true, both shops show lockedImage in place
    /// of ShopItemImage7 and the black skin toggle is refused.
    /// </summary>
    public bool showSkinLocked;
    public GUIItemData lockedImage;
	
	//Free Play GUI
	public GUIItemData FreePlaySelectionButton;

    //Job Failed
    public bool showJobFailedMenu;

    //CheckPointData
    public GUIItemData LoadCheckPoint;

    public GameObject JobCompleteWindow;

	//Job Success
	public bool showJobSuccessMenu;
	public bool showFreeplaySuccessMenu;

    //Job Success
    public bool showBonusComplete;

    /// <summary>
    /// Cleared while a shop, a checkpoint animation or a key purchase is in progress, and set back
    /// to true on the matching return paths.
    /// </summary>
    public bool enableGUI = true;


	//Option Window
	public OptionsWindow optionWindow;
	
	//option button 
    public SwitchCamera switchCamera;
	
	//Time
	public GUIItemData TimeLable;

    //Job Report
    public bool showJobReport;
	
	/// <summary>
	/// True between OnOptionsButton and BackFromOptionWindow; OnEnable clears it.
	/// </summary>
	public bool options;
	
	/// <summary>
	/// When true, OnGUI draws only the loading image for the profile's control type and nothing
	/// else.
	/// </summary>
	private bool showLoading;
	
	/// <summary>
	/// Activated by ShowJobFailed, but only when a reference is assigned.
	/// </summary>
	public GameObject jobFailedObj;
	
	/// <summary>
	/// True while the checkpoint animation runs; LateUpdate clears it when CheckPointUpdate returns
	/// false.
	/// </summary>
	private bool showCheckPoint;
	
	public ShowCheckPoint checkPointAnimation;
	
	public HighlightGUIObject RedFlashUp;
	
	/// <summary>
	/// Activated by OnToggleShopSkin2 when the black skin is still locked.
	/// </summary>
	public GameObject ChuckMsgOnSkinLocked;
   

    /// <summary>
    /// Switches the inner camera between a blank loading view and normal rendering, and records the
    /// state so OnGUI shows or hides the loading image.
    /// </summary>
    public void ShowLoading( bool bShow )
    {
        // The early return stops repeated calls with the same state from touching the camera
        // again.
        if (showLoading == bShow)
            return;

        MonoSingleton<GameStateManager>.Instance.jobSpecificData.innerCamera.gameObject.SetActive(true);
        MonoSingleton<GameStateManager>.Instance.jobSpecificData.innerCamera.camera.enabled = true;

        if ( bShow )
        {
            // A culling mask of 0 renders no layers and the Color clear fills the view, so only
            // the IMGUI loading image appears, over a plain background.
            MonoSingleton<GameStateManager>.Instance.jobSpecificData.innerCamera.camera.cullingMask = 0;
            MonoSingleton<GameStateManager>.Instance.jobSpecificData.innerCamera.camera.clearFlags = CameraClearFlags.Color;
        }
        else
        {
            // On hide, the mask and skybox clear are restored so the scene renders again.
            MonoSingleton<GameStateManager>.Instance.jobSpecificData.innerCamera.camera.cullingMask = 0xFFFF;
            MonoSingleton<GameStateManager>.Instance.jobSpecificData.innerCamera.camera.clearFlags = CameraClearFlags.Skybox;
        }
        showLoading = bShow;
    }
   
    
    // The INGAME GUI ACTION---------------------------------------------


    public GUIItemData LoadingImageISO;

    public GUIItemData LoadingImageSAE;
   
    public void PlayGUISound(AudioClip clip)
    {
        // The profile stores volume on a 0–1000 scale; for example, 750 gives an AudioSource
        // volume of 0.75.
        audio.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume / 1000.0f;
        audio.PlayOneShot(clip);
    }

    public void OnLoadCheckPoint()
    {
        // Started by name, so it runs as a coroutine on this behaviour and can wait across frames.
        StartCoroutine("LoadLastCheckPoint");
    }

    IEnumerator LoadLastCheckPoint()
    {
        // Assigns the field directly, so only the OnGUI loading image changes; the inner camera
        // settings handled in ShowLoading are left as they are.
        showLoading = true;
        MonoSingleton<GameStateManager>.Instance.LoadLastCheckPoint();

        // Polls once per frame until the manager reports the checkpoint as loaded; until then the
        // loading image stays up.
        while (!MonoSingleton<GameStateManager>.Instance.checkPointLoaded)
        {
           yield return new WaitForEndOfFrame();
        }
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Loaded Checkpoint in Job:" + GameStateManager.JobNames[MonoSingleton<GameStateManager>.Instance.curJobId]);
        showLoading = false;
    }

    /// <summary>
    /// Each time the object is enabled, the GUI flag and options state are cleared and Start runs
    /// again to refresh the labels and volume and to register the button handlers.
    /// </summary>
    void OnEnable()
    {
        enableGUI = true;
        options = false;
        Start();
    }

    /// <summary>
    /// Disabling this HUD, as OnNextJobBonusComplete does, pauses the game.
    /// </summary>
    void OnDisable()
    {
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
    }
	
	/// <summary>
	/// Clears the popup and result flags, shows or hides the menu bar, empties the Chuks message
	/// queue and resyncs the skin toggles with the saved skin; the shop, free-play and bonus flags
	/// are left untouched.
	/// </summary>
	public void Reset( bool showMenu = true )
	{
		healthMeter.Reset();
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = showMenu;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        chucksWindow.ClearQueue();
		progressBar.Reset();
		ResetShop();
	}

    /// <summary>
    /// Scales all IMGUI by the manager's TRS matrix. It then draws either the loading image alone,
    /// or the optional checkpoint animation plus at most one panel, chosen by the first true flag
    /// in this else-if chain. For example, with both showMenuBar and showPauseMenu true, only the
    /// menu bar appears.
    /// </summary>
    void OnGUI()
    {
        GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;

        if (showLoading)
        {
            // A lower depth draws the loading image in front of other OnGUI layers.
            GUI.depth = -2;
            // The loading image follows the profile's control type: ISO, otherwise SAE.
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.type == OptionsData.ControlType.ISO)
                LoadingImageISO.Show();
            else
                LoadingImageSAE.Show();
        }
        else 
        {
            // The checkpoint animation is drawn on top of whichever panel follows, not instead of
            // it.
            if (showCheckPoint)
            {
                checkPointAnimation.Show();
            }

            if ( showMenuBar )
            {
                MenuBar.Show();
                progressBar.Show();
                healthMeter.Show();
                TimeLable.Show();
                skipButton.Show();
                scoopCredits.Show();
                XPValue.Show();
                pauseButton.Show();
                ChuksMessageButtons.Show();
                shopButton.Show();
				SandboxChecklistButton.Show();
            }
            else if ( showChuksWindow ) // chucks Popup
            {
                chucksWindow.Show();
            }
            else if ( showUnderConstructionWindow )
            {
                InGameMenuBackground.Show();
                InGameJobLable.Show();
                onConstructionBackButton.Show();
            }
            else if ( showJobShopMenu )
            {
                // The job shop offers only the skin toggles and item images; the portal keys
                // appear only in the sandbox shop below.
                InGameStoreBackground.Show();
                ShopSkin1.Show();
                ShopSkin2.Show();
				ShopItemImage6.Show();
                if (showSkinLocked)
                {
                    lockedImage.Show();
                }
                else
                {
                    ShopItemImage7.Show();
                }
                ShopBackButton.Show();
            }
            else if ( showSandboxShopMenu )
            {
                InGameStoreBackground.Show();
                ShopBackButton.Show();
                
                // Expandable buttons START
                GUISkin tmp = GUI.skin;
                GUI.skin = skin;
                
                // Both scrollbars are forced off; the returned offset is stored back in scrollPos
                // so it persists.
                scrollPos = GUI.BeginScrollView(rcShopArea, scrollPos, viewArea, false, false);
				ShopKey1.Show();
				ShopKey2.Show();
				ShopKey3.Show();
				ShopKey4.Show();
				ShopKey5.Show();
				ShopItemImage1.Show();
                ShopItemImage2.Show();
                ShopItemImage3.Show();
                ShopItemImage4.Show();
                ShopItemImage5.Show();
                ShopItemImage6.Show();
                if (showSkinLocked)
                {
                    lockedImage.Show();
                }
                else
                {
                    ShopItemImage7.Show();
                }
                ShopSkin1.Show();
                ShopSkin2.Show();

                GUI.EndScrollView();
                GUI.skin = tmp;
                // Expandable buttons END

            }
            else if ( showPauseMenu )
            {
                InGameMenuBackground.Show();
                ResumeButton.Show();

                // The pause menu offers free-play selection in a free-play level and job selection
                // otherwise, next to resume, restart and options.
                if (MonoSingleton<GameStateManager>.Instance.FreePlayLevel())
                    FreePlaySelectionButton.Show();
                else
                    JobSelectionButton.Show();

                RestrartButton.Show();
                OptionsButton.Show();
            }
            else if ( showJobFailedMenu )
            {
                // For job ids 6, 7 and 8, the singleton's gui.enableGUI is set to false on every
                // GUI event while the failed menu is up.
                if ( (MonoSingleton<GameStateManager>.Instance.curJobId == 6) || (MonoSingleton<GameStateManager>.Instance.curJobId == 7 ) 
					|| (MonoSingleton<GameStateManager>.Instance.curJobId == 8 ))
                {
                    MonoSingleton<GameStateManager>.Instance.gui.enableGUI = false;
                }    
                InGameMenuBackground.Show();
                InGameJobLable.Show();
                JobSelectionButton.Show();
                RestrartButton.Show();
                LoadCheckPoint.Show();

            }
            else if ( showJobSuccessMenu )
            {
                InGameMenuBackground.Show();
                InGameJobLable.Show();
                JobSelectionButton.Show();
                RestrartButton.Show();
                NexJobtButton.Show();

            }
            else if(showBonusComplete)
            {
                InGameMenuBackground.Show();
                InGameJobLable.Show();
                JobSelectionButton.Show();
                RestrartButton.Show();
                NextJobOnBonusComplete.Show(); 
            }
			else if(showFreeplaySuccessMenu)
            {
                InGameMenuBackground.Show();
                InGameJobLable.Show();
                FreePlaySelectionButton.Show();
                RestrartButton.Show();
				OptionsButton.Show();
            }
		}
    }

    /// <summary>
    /// Returns at once while the game is paused, so the progress bar, health meter and checkpoint
    /// animation freeze during pause menus, shops and popups.
    /// </summary>
    void LateUpdate()
    {
        if( MonoSingleton<GameStateManager>.Instance.IsPaused() )
            return;

        progressBar.ProgressBarUpdate();
        healthMeter.Update();

        if (showCheckPoint)
        {
            // The animation keeps running while CheckPointUpdate returns true; once it returns
            // false the checkpoint ends and enableGUI, cleared in ShowCheckPoint, is turned back
            // on.
            showCheckPoint = checkPointAnimation.CheckPointUpdate();
            if (showCheckPoint == false)
            {
                enableGUI = true;
            }
        }
	}

    /// <summary>
    /// Each OnShopKeyN reads the price and key object from puzzlesData index N-1 into the shared
    /// keyPrice and puzzleKey fields, then passes the matching button and index on. The analytics
    /// entry is written after OnPurchaseKey returns, whichever branch it took.
    /// </summary>
    void OnShopKey1()
    {
		keyPrice = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[0].keyPrice;
		puzzleKey = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[0].PuzzleKey;
        OnPurchaseKey(keyPrice,puzzleKey,ShopKey1,0);
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Portal Key 1 purchased");
    }
    /// <summary>
    /// Same flow as OnShopKey1, using index 1 and ShopKey2.
    /// </summary>
    void OnShopKey2()
    {
		keyPrice = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[1].keyPrice;
		puzzleKey = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[1].PuzzleKey;
        OnPurchaseKey(keyPrice,puzzleKey,ShopKey2,1);
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Portal Key 2 purchased");
    }
    void OnShopKey3()
    {
        keyPrice = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[2].keyPrice;
        puzzleKey = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[2].PuzzleKey;
        OnPurchaseKey(keyPrice,puzzleKey,ShopKey3,2);
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Portal Key 3 purchased");
    }
    void OnShopKey4()
    {
        keyPrice = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[3].keyPrice;
        puzzleKey = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[3].PuzzleKey;
        OnPurchaseKey(keyPrice,puzzleKey,ShopKey4,3);
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Portal Key 4 purchased");
    }
    /// <summary>
    /// Same flow as OnShopKey1, using the last index, 4, and ShopKey5.
    /// </summary>
    void OnShopKey5()
    {
        keyPrice = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[4].keyPrice;
        puzzleKey = MonoSingleton<GameStateManager>.Instance.puzzleManager.puzzlesData[4].PuzzleKey;
        OnPurchaseKey(keyPrice,puzzleKey,ShopKey5,4);
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Portal Key 5 purchased");
    }
	
    /// <summary>
    /// Yellow skin toggle. While the skin is locked it forces this toggle back on, keeping yellow
    /// selected. Otherwise it sets the profile skin from the new value and flips ShopSkin2 to the
    /// opposite state, so exactly one toggle is on. It then saves the profile and applies the skin.
    /// </summary>
    void OnToggleShopSkin1(bool val)
    {
        PlayGUISound(clickAudio);
        if (showSkinLocked == true)
        {
            ShopSkin1.bVal = true;
            return;
        }
        if (val == true)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().currentSkin = (int)ObjectSkinType.YELLOW;
            ShopSkin2.bVal = false;
            MonoSingleton<GameStateManager>.Instance.LogAnalytics("Skin Switched:Yellow");
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().currentSkin = (int)ObjectSkinType.BLACK;
            ShopSkin2.bVal = true;
            MonoSingleton<GameStateManager>.Instance.LogAnalytics("Skin Switched:Black");
        }
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().Save();
        MonoSingleton<GameStateManager>.Instance.SetCurrentSkin();
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("");
    }

    /// <summary>
    /// Black skin toggle. While locked, it closes the shop, activates the Chuks message object and
    /// forces the toggle off, before the click sound would play. Otherwise it mirrors
    /// OnToggleShopSkin1 with the colours swapped.
    /// </summary>
    void OnToggleShopSkin2(bool val)
    {
        
		if (showSkinLocked == true)
        {
            OnShopBackButton();
            ChuckMsgOnSkinLocked.SetActive(true);
            ShopSkin2.bVal = false;
            return;
        }
        PlayGUISound(clickAudio);

        if (val == true)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().currentSkin = (int)ObjectSkinType.BLACK;
            ShopSkin1.bVal = false;
            MonoSingleton<GameStateManager>.Instance.LogAnalytics("Skin Switched:Black");
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().currentSkin = (int)ObjectSkinType.YELLOW;
            ShopSkin1.bVal = true;
            MonoSingleton<GameStateManager>.Instance.LogAnalytics("Skin Switched:Yellow");
        }
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().Save();
        MonoSingleton<GameStateManager>.Instance.SetCurrentSkin();
    }
    /// <summary>
    /// Brings the toggles in line with the saved skin; any value other than yellow selects the
    /// second toggle.
    /// </summary>
    void ResetShop()
    {
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().currentSkin == (int)ObjectSkinType.YELLOW)
        {
            ShopSkin1.bVal = true;
            ShopSkin2.bVal = false;
        }
        else
        {
            ShopSkin1.bVal = false;
            ShopSkin2.bVal = true;
        }
    }
    
	//SHOP---YELLOW AND BLACK SYSTEM END

    void OnShopBackButton()
    {
        InGameJobLable.content.text = "";
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = true;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        showSandboxShopMenu = false;
        showJobShopMenu = false;
        MonoSingleton<GameStateManager>.Instance.SetPause(false);
        enableGUI = true;
    }

    /// <summary>
    /// Like OnShopBackButton, but leaves showJobShopMenu and enableGUI untouched; the menu bar
    /// still wins in OnGUI because showMenuBar is set to true and checked first.
    /// </summary>
    void OnNotEnoughCredits()
    {
        InGameJobLable.content.text = "";
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = true;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        showSandboxShopMenu = false;
        MonoSingleton<GameStateManager>.Instance.SetPause(false);
    }

    /// <summary>
    /// Closes the under-construction panel and unpauses; the shop flags are not cleared here.
    /// </summary>
    void OnConstructionBackButton()
    {
        InGameJobLable.content.text = "";
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = true;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        MonoSingleton<GameStateManager>.Instance.SetPause(false);
    }
	
	/// <summary>
	/// Pauses the game and hides every panel, including the menu bar, then activates the sandbox
	/// checklist window object, which is drawn outside this OnGUI.
	/// </summary>
	void OnCheckListButton()
	{
		MonoSingleton<GameStateManager>.Instance.SetPause(true);
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = false;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
		sandboxCheckListWindow.gameObject.SetActive(true);
	}

    /// <summary>
    /// Buys a portal key when the profile has at least keyPrice credits. The purchase takes effect
    /// only when curJobId is 13; with enough credits in any other job nothing changes. Otherwise
    /// the not-enough-credits Chuks message is shown and OnNotEnoughCredits returns to the HUD.
    /// </summary>
    void OnPurchaseKey(int keyPrice, OnKeyCollection puzzleKey,GUIItemData keyButton,int key)
    {
        if(MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().totalScoopCredits >= keyPrice)
        {
            if (MonoSingleton<GameStateManager>.Instance.curJobId == 13)
            {
				// Order: mark the key as owned and save it, deduct the price, push the new total
				// to the credit label, save the total, then unlock the puzzle. For example, 300
				// credits and a price of 250 leave 50 saved and displayed.
				MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[key] = 1;
                 MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SavePortalKey(key);
                MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().totalScoopCredits -= keyPrice;
                AddScoopCredits();
                MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveTotalSC();
                puzzleKey.ActivePuzzle();
                MonoSingleton<GameStateManager>.Instance.PlaySound(puzzleKey.keyCollectSound);
                // Setting canBeDisabled marks the button as bought; OnShopButton sets the same
                // flag from the saved keys on later visits.
                keyButton.canBeDisabled = true;
                MonoSingleton<GameStateManager>.Instance.gui.enableGUI = false;
            }
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.puzzleManager.ChukMsgOnNotEnoughSC.SetActive(true);
            OnNotEnoughCredits();
        }
    } 

    /// <summary>
    /// Closes the Chuks popup, returns to the HUD and unpauses the game.
    /// </summary>
    public void OnChuksBackButton()
    {
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = true;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        MonoSingleton<GameStateManager>.Instance.SetPause(false);
    }

    /// <summary>
    /// Pauses the game and unlocks the black skin only when CheckMeteorCollected returns exactly 5.
    /// It then opens the sandbox shop for job 13, marking already-owned portal keys as bought from
    /// the saved portalKey flags, or the job shop otherwise. Hiding the menu bar is required, since
    /// OnGUI checks it before either shop flag.
    /// </summary>
    public void OnShopButton()
    {
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
        if (MonoSingleton<GameStateManager>.Instance.CheckMeteorCollected() == 5)
        {
            showSkinLocked = false;
        }
        else
        {
            showSkinLocked = true;
        }
        //added for loading shop buttons from save 
        if (MonoSingleton<GameStateManager>.Instance.curJobId == 13)
        {
            showSandboxShopMenu = true;
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[0] == 1)
                ShopKey1.canBeDisabled = true;
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[1] == 1)
                ShopKey2.canBeDisabled = true;
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[2] == 1)
                ShopKey3.canBeDisabled = true;
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[3] == 1)
                ShopKey4.canBeDisabled = true;
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[4] == 1)
                ShopKey5.canBeDisabled = true;
        }
		else
		{
			showJobShopMenu = true;
		}
        
		enableGUI = false;
        showPauseMenu = false;
        showMenuBar = false;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
    }
	
    /// <summary>
    /// Unlike the other pause paths, this also sets Time.timeScale to 0; OnResumeButton, RestartJob
    /// and the selection buttons set it back to 1.
    /// </summary>
    public void OnPauseButton()
    {
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
        showUnderConstructionWindow = false;
        showPauseMenu = true;
        showMenuBar = false;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Must follow OnOptionsButton: it restores the four panel flags saved in the tmp fields and
    /// hides the options window. The game is left paused whatever flags are restored.
    /// </summary>
    public void BackFromOptionWindow()
    {
        options = false;
		MonoSingleton<GameStateManager>.Instance.SetPause( true );
        showMenuBar = tmpmenubar;
        showPauseMenu = tmppaused;
        showJobSuccessMenu = tmpjobsuccess;
		showFreeplaySuccessMenu = tmpshowFreeplaySuccessMenu;
        optionWindow.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// Snapshot of the panel flags taken by OnOptionsButton, so BackFromOptionWindow can put the
    /// same panel back.
    /// </summary>
    private bool tmpmenubar;
    private bool tmppaused;
    private bool tmpjobsuccess;
	private bool tmpshowFreeplaySuccessMenu;

    /// <summary>
    /// Saves and clears the four flags, so OnGUI draws none of those panels while the options
    /// window object is active.
    /// </summary>
    void OnOptionsButton()
    {
		options = true;
		MonoSingleton<GameStateManager>.Instance.SetPause(true);
        tmpmenubar = showMenuBar;
        showMenuBar = false;
        tmppaused = showPauseMenu;
        showPauseMenu = false;
        tmpjobsuccess = showJobSuccessMenu;
        showJobSuccessMenu = false;
		tmpshowFreeplaySuccessMenu = showFreeplaySuccessMenu;
		showFreeplaySuccessMenu = false;
        optionWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Skipping reuses the free-play selection path, so it loads the same scene that button does.
    /// </summary>
    public void OnSkipButton()
    {
        OnFreePlaySelectionButton();
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Skipped Tutorial");
    }

    public void OnChucksButton()
    {
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = false;
        showChuksWindow = true;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Checked Chuks Text");

    }

    public void OnResumeButton()
    {
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = true;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
		MonoSingleton<GameStateManager>.Instance.SetPause( false );
        Time.timeScale = 1;
    }

    /// <summary>
    /// Passes the console button's pressed state straight to the manager's hold-position setting.
    /// </summary>
    public void OnLeftConsoleButton(bool bVal)
	{
        MonoSingleton<GameStateManager>.Instance.SetHoldPosition(bVal);
	}
	
	/// <summary>
	/// Each press toggles the camera regardless of bVal, then logs whichever view is now active.
	/// </summary>
	public void OnRightConsoleButton( bool bVal )
	{
        switchCamera.ToggleCam(false);

        if (switchCamera.InnerActive)
            MonoSingleton<GameStateManager>.Instance.LogAnalytics("Switched Camera: Inner View");
        else
            MonoSingleton<GameStateManager>.Instance.LogAnalytics("Switched Camera: Outer View");
	}
    
    /// <summary>
    /// Activates the job-complete window object; no panel flags change here.
    /// </summary>
    public void OnNextJob()
    {
        JobCompleteWindow.SetActive(true);
    }
    /// <summary>
    /// Raising the loading flag and deactivating this object also fires OnDisable, which pauses the
    /// game.
    /// </summary>
    public void OnNextJobBonusComplete()
    {
        showLoading = true;
        this.gameObject.SetActive(false);
       
    }
    /// <summary>
    /// Copies the profile total into the label's oldVal; call it after any change to
    /// totalScoopCredits so the HUD matches.
    /// </summary>
    public void AddScoopCredits()
    {
        scoopCredits.oldVal = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().totalScoopCredits;
    }
    public void AddXP()
    {
        XPValue.content.text = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().totalXP.ToString();
    }
    /// <summary>
    /// Pads each part to at least two digits: min 3 and sec 7 give "03:07"; larger values print in
    /// full, so min 125 and sec 0 give "125:00".
    /// </summary>
    public void ResetTimeLabel( int min, int sec )
    {
        string tMin;
        string tSec;
        if (sec < 10)
        {
            tSec = "0" + sec.ToString();
        }
        else
        {
            tSec = sec.ToString();
        }
        if (min < 10)
        {
            tMin = "0" + min.ToString();
        }
        else
        {
            tMin = min.ToString();
        }
        TimeLable.content.text = tMin + ":" + tSec;
    }
    /// <summary>
    /// Scratch fields filled by each OnShopKeyN just before it calls OnPurchaseKey.
    /// </summary>
    private int keyPrice;
    private OnKeyCollection puzzleKey;
    /// <summary>
    /// Sets the sound volume and shows the job time limit as the starting clock for jobs 2, 4 and
    /// 5, or "00:00" otherwise; for example, a 7-minute limit shows "07:00". It then resets the
    /// meters, refreshes the credit and XP labels and registers the button handlers. It also hands
    /// this GameObject to the options window as its MainMenuObject.
    /// </summary>
    void Start()
    {
        audio.volume = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().options.soundFXVolume / 1000.0f;
        if (MonoSingleton<GameStateManager>.Instance.curJobId == 2 || MonoSingleton<GameStateManager>.Instance.curJobId == 4 || MonoSingleton<GameStateManager>.Instance.curJobId == 5)
        {
            string tMin;
            if (MonoSingleton<GameStateManager>.Instance.MaxJobTimeInMinutes < 10)
            {
                tMin = "0" + MonoSingleton<GameStateManager>.Instance.MaxJobTimeInMinutes;
            }
            else
            {
                tMin = MonoSingleton<GameStateManager>.Instance.MaxJobTimeInMinutes.ToString();
            }
            TimeLable.content.text = tMin + ":00";
        }
        else
        {
            TimeLable.content.text = "00:00";
        }  
        healthMeter.Reset();
        progressBar.Reset();
        AddScoopCredits();
        AddXP();
        skipButton.RegisterOnClick(OnSkipButton);
        pauseButton.RegisterOnClick(OnPauseButton);
        ChuksMessageButtons.RegisterOnClick(OnChucksButton);
        shopButton.RegisterOnClick(OnShopButton);
        chucksWindow.BackButton.RegisterOnClick(OnChuksBackButton);
		optionWindow.MainMenuObject = this.gameObject;
        ResumeButton.RegisterOnClick(OnResumeButton);
        onConstructionBackButton.RegisterOnClick(OnConstructionBackButton);
        JobSelectionButton.RegisterOnClick(OnJobSelectionButton);
        FreePlaySelectionButton.RegisterOnClick(OnFreePlaySelectionButton);
        RestrartButton.RegisterOnClick(OnRestart);
        OptionsButton.RegisterOnClick(OnOptionsButton);
        LoadCheckPoint.RegisterOnClick(OnLoadCheckPoint);
        NexJobtButton.RegisterOnClick(OnNextJob);
        NextJobOnBonusComplete.RegisterOnClick(OnNextJobBonusComplete);
        SandboxChecklistButton.RegisterOnClick(OnCheckListButton);
        
        //Shop Buttons
        ShopKey1.RegisterOnClick(OnShopKey1);
        ShopKey2.RegisterOnClick(OnShopKey2);
        ShopKey3.RegisterOnClick(OnShopKey3);
        ShopKey4.RegisterOnClick(OnShopKey4);
        ShopKey5.RegisterOnClick(OnShopKey5);
        ShopSkin1.RegisterOnToggle(OnToggleShopSkin1);
        ShopSkin2.RegisterOnToggle(OnToggleShopSkin2);
		//Shop Data Done Here
		ShopBackButton.RegisterOnClick(OnShopBackButton);
		
    } 

    public void OnRestart()
    {
        // Raises the loading image first so it covers the one-second wait in RestartJob.
        showLoading = true;
        StartCoroutine("RestartJob");
    }
    IEnumerator RestartJob()
    {
        // The time scale is restored first because the pause menu sets it to 0, and with a zero
        // deltaTime the countdown below would never finish.
        Time.timeScale = 1.0f;
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Job Restarted:" + GameStateManager.JobNames[MonoSingleton<GameStateManager>.Instance.curJobId]);
        MonoSingleton<GameStateManager>.Instance.restarted = true;
        // Counts down about one second of scaled time, one frame at a time, then reloads the
        // current scene asynchronously.
        float step = 1.0f;
        while (step > 0.0f)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Application.LoadLevelAsync(Application.loadedLevel);
    }

    /// <summary>
    /// Clears restarted and, for jobs 12 and 13, sets LevelSelectRestarted instead of
    /// FreePlayRestarted. It then turns off the sandbox terrain and loads build index 2.
    /// </summary>
    public void OnFreePlaySelectionButton()
    {
		Time.timeScale = 1.0f;
        MonoSingleton<GameStateManager>.Instance.restarted = false;
        if (MonoSingleton<GameStateManager>.Instance.curJobId == 12 || MonoSingleton<GameStateManager>.Instance.curJobId == 13)
        {
            MonoSingleton<GameStateManager>.Instance.LevelSelectRestarted = true;
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.FreePlayRestarted = true;
        }
        showLoading = true;
        MonoSingleton<GameStateManager>.Instance.EnableSandBoxTerrain(false);
        Application.LoadLevelAsync(2);
    }

    /// <summary>
    /// Same scene load as the free-play button, but it sets restarted to true and no other restart
    /// flag.
    /// </summary>
    public void OnJobSelectionButton()
    {
		Time.timeScale = 1.0f;
        MonoSingleton<GameStateManager>.Instance.restarted = true;
        showLoading = true;
        MonoSingleton<GameStateManager>.Instance.EnableSandBoxTerrain(false);
        Application.LoadLevelAsync(2);
    }

    /// <summary>
    /// Each Show* result method first calls Reset, which sets showMenuBar to true, and then
    /// overrides the flags so OnGUI reaches the result panel. It also pauses the game and resets
    /// the camera.
    /// </summary>
    public void ShowFreePlayComplete( string heading )
    {
        Reset();
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
        MonoSingleton<GameStateManager>.Instance.ResetCamera();
        InGameJobLable.content.text = heading;
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = false;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = false;
        showFreeplaySuccessMenu = true;
        showBonusComplete = false;
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Tutorial Completed");
    }
	
	public void ShowJobSuccess()
	{
		Reset();
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
        MonoSingleton<GameStateManager>.Instance.ResetCamera();
        InGameJobLable.content.text = "Job Completed";
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = false;
        showChuksWindow = false;
        showJobFailedMenu = false;
        showJobSuccessMenu = true;
        showFreeplaySuccessMenu = false;
        showBonusComplete = false;
        // The bool cast, like the plain test in ShowJobFailed, uses Unity object truthiness, so an
        // unassigned or destroyed RedFlashUp is skipped.
        if ((bool)RedFlashUp)
        {
            RedFlashUp.gameObject.SetActive(false);
        }
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Job Success" + GameStateManager.JobNames[MonoSingleton<GameStateManager>.Instance.curJobId]);
    }

    public void ShowJobFailed()
    {
        Reset();
        MonoSingleton<GameStateManager>.Instance.SetPause(true);
        MonoSingleton<GameStateManager>.Instance.ResetCamera();
        InGameJobLable.content.text = "Job Failed";
        showUnderConstructionWindow = false;
        showPauseMenu = false;
        showMenuBar = false;
        showChuksWindow = false;
        showJobFailedMenu = true;
        showJobSuccessMenu = false;
        showFreeplaySuccessMenu = false;
        showBonusComplete = false;
        if (RedFlashUp)
        {
            RedFlashUp.gameObject.SetActive(false);
        }
        if (jobFailedObj)
        {
            jobFailedObj.SetActive(true);
        }
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Job Failed" + GameStateManager.JobNames[MonoSingleton<GameStateManager>.Instance.curJobId]);
    }

    /// <summary>
    /// Steps the meter and fails the job once nCount reaches the last texture index; with 5
    /// textures, that happens when nCount hits 4.
    /// </summary>
    public void ShowNextHealth()
    {
        healthMeter.ShowNext();
        if (healthMeter.nCount >= healthMeter.textures.Length - 1)
            ShowJobFailed();
    }

    /// <summary>
    /// Clears enableGUI and starts the animation with its sound. LateUpdate turns enableGUI back on
    /// when the animation reports it is done, which only happens while the game is unpaused.
    /// </summary>
    public void ShowCheckPoint()
    {
        showCheckPoint = true;
        enableGUI = false;
        checkPointAnimation.Init();
        checkPointAnimation.animate = true;
        MonoSingleton<GameStateManager>.Instance.PlaySound(checkPointAnimation.checkpointSound);
    }
}
