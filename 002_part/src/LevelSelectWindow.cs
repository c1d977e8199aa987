/*
 * Level menu: Level1 and Bonus swap to jobWindow and freeplayJobWindow, Back returns to the main
 * window, and Tutorial and Sandbox load their scenes asynchronously while OnGUI shows the loading
 * image that matches the profile's control type.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectWindow : MonoBehaviour {
	
	public GUIItemData BackGroundData;
	public GUIItemData Bonus;
	public GUIItemData Tutorial;
	public int tutorialScene;
	public GUIItemData Level1;
	public GUIItemData Sandbox;
	public int sandboxScene;
	public GUIItemData BackButton;
	public JobSelectionWindow jobWindow;
	public FeePlayJobSelectionWindow freeplayJobWindow;
	public MainWindow mainWindowObj;
	
	public GUIItemData LoadingImageISO;
	public GUIItemData LoadingImageSAE;
	private bool showLoading;
	public ProgressBar progressBar;
	private bool launchingGame;
	string perc;
	
	public IEnumerator launchLevel(int levelname){
		// launchingGame stops a second click from starting another asynchronous load; Start resets
		// it to false.
		if(!launchingGame){
			launchingGame = true;
			Application.LoadLevelAsync(levelname);
		}
		yield return new WaitForEndOfFrame ();
	}
	
	void OnTutorialClick(){
		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		// The tutorial load is started directly, without the launchingGame check.
		Application.LoadLevelAsync(tutorialScene);
	}
	
	void OnSandbox(){
		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(launchLevel(sandboxScene));
	}
	
	void OnLevel1(){
		jobWindow.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	void OnBonus(){
		freeplayJobWindow.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	void OnBack(){
		mainWindowObj.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	void OnEnable(){
		
		// Volume is the stored setting divided by 1000, as in the job window.
		this.audio.volume = GameStateManager.Instance.profileManager.GetCurrentProfile().options.soundFXVolume/1000.0f;
		this.audio.PlayOneShot (this.audio.clip);

	}
	
	void Start () {
		Tutorial.RegisterOnClick(OnTutorialClick);
		Level1.RegisterOnClick(OnLevel1);
		Bonus.RegisterOnClick(OnBonus);
		Sandbox.RegisterOnClick(OnSandbox);
		BackButton.RegisterOnClick(OnBack);
		launchingGame = false;
		progressBar.Reset();
		
	}
	
	void OnGUI () {
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		if(showLoading){
			if(GameStateManager.Instance.profileManager.GetCurrentProfile().options.type==OptionsData.ControlType.ISO){
				LoadingImageISO.Show();
			}else{
				LoadingImageSAE.Show();
			}
		}else{
			BackGroundData.Show();
			Tutorial.Show();
			Level1.Show();
			Bonus.Show();
			Sandbox.Show();
			BackButton.Show();
		}
	}
	
	void LateUpdate(){
	}
	
}
