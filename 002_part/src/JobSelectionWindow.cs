/*
 * Lists six jobs and lets the player start an unlocked one. The constructor builds one click
 * handler per job index, and OnEnable gives each button either that handler or OnJobLocked,
 * depending on whether the previous job was completed. A start click plays the click sound,
 * switches OnGUI to the loading image and runs FadeOutOnLoad, which fades the music and then loads
 * the scene from jobScene. The locked popup takes precedence in OnGUI until its back button clears
 * it.
 */
using UnityEngine;
using System.Collections;

public class JobSelectionWindow : MonoBehaviour {

	public GUIItemData BackgroundData;
	public GUIItemData BackButton;
	public LevelSelectWindow levelSelectWindow;
	public GUIItemData[] Jobs = new GUIItemData[6];
	/// <summary>
	/// Scene numbers per job. Jobs, jobScene and JobFunc are all indexed 0 to 5 by the same job
	/// position.
	/// </summary>
	public int[] jobScene = new int[6];
	private GUIItemData.OnClick[] JobFunc = new GUIItemData.OnClick[6];

	public GUIItemData JobLockedBackground;
	public GUIItemData JobLockedBackButton;
	private bool showJobLocked;
	public AudioSource backgroundMusic;
	
	private bool showLoading;
	public GUIItemData LoadingImageISO;
	public GUIItemData LoadingImageSAE;

	private JobSelectionWindow(){
		JobFunc[0] = new GUIItemData.OnClick(OnJob1Click);
		JobFunc[1] = new GUIItemData.OnClick(OnJob2Click);
		JobFunc[2] = new GUIItemData.OnClick(OnJob3Click);
		JobFunc[3] = new GUIItemData.OnClick(OnJob4Click);
		JobFunc[4] = new GUIItemData.OnClick(OnJob5Click);
		JobFunc[5] = new GUIItemData.OnClick(OnJob6Click);
	}
	
	void OnJob1Click(){

		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(jobScene[0]));

	}
	
	void OnJob2Click(){

		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(jobScene[1]));

	}
	
	void OnJob3Click(){

		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(jobScene[2]));

	}
	
	void OnJob4Click(){

		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(jobScene[3]));

	}
	
	void OnJob5Click(){

		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(jobScene[4]));

	}
	
	void OnJob6Click(){

		GameStateManager.Instance.PlaySound(this.audio.clip);
		showLoading = true;
		StartCoroutine(FadeOutOnLoad(jobScene[5]));

	}

	bool IsJobAvailable(int i){
		if(i == 0){
			return true;
		}else{
			// Job i opens only after job i-1 was completed once, so index 2 needs
			// jobData[1].CompletedOnce > 0; index 0 is always open.
			if( GameStateManager.Instance.profileManager.GetCurrentProfile().jobData[i -1].CompletedOnce >0){return true;}
		}
		return false;
	}

		void OnJobLocked(){
		GameStateManager.Instance.PlaySound(this.audio.clip);
		showJobLocked = true;
	}
	
	void OnLockedBackButton(){
		GameStateManager.Instance.PlaySound(this.audio.clip);
		showJobLocked = false;
	}
	
	void OnBackButton(){
		levelSelectWindow.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	void OnEnable(){

		// The stored setting is divided by 1000, so 500 gives a volume of 0.5.
		this.audio.volume = GameStateManager.Instance.profileManager.GetCurrentProfile().options.soundFXVolume/1000.0f;
		this.audio.PlayOneShot (this.audio.clip);
			
		for(int i=0; i<6; i++){
			Jobs[i].content.text = " Job "+(i+1).ToString();
			// Locked jobs show only their image and send clicks to the locked popup. Registration
			// is redone on every enable, so newly completed jobs open up.
			if(IsJobAvailable(i)){
				Jobs[i].style.imagePosition = ImagePosition.TextOnly;
				Jobs[i].RegisterOnClick(JobFunc[i]);
			}else{
				Jobs[i].style.imagePosition = ImagePosition.ImageOnly;
				Jobs[i].RegisterOnClick(OnJobLocked);			
			}
		}
	}
	
	void Start () {
		BackButton.RegisterOnClick(OnBackButton);
		JobLockedBackButton.RegisterOnClick(OnLockedBackButton);
		// Start reruns OnEnable after registering the two fixed buttons.
		OnEnable();
	}

	void OnGUI () {
		GUI.matrix = GameStateManager.Instance.TRSMatrix;
		
		if(showJobLocked){
			JobLockedBackground.Show();
			JobLockedBackButton.Show();
		}else{
			if(showLoading){
				if(GameStateManager.Instance.profileManager.GetCurrentProfile().options.type==OptionsData.ControlType.ISO){
					LoadingImageISO.Show();
				}else{
					LoadingImageSAE.Show();
				}
			}else{
				BackgroundData.Show();
				BackButton.Show();
				
				for(int i=0; i<6; i++){
					Jobs[i].Show();
				}
			}
		}

	}

	IEnumerator FadeOutOnLoad(int level){
		float start = GameStateManager.Instance.profileManager.GetCurrentProfile().options.musicVolume/1000.0f;
		float end = 0;
		float i = 0;
		// i rises by a third of each frame's deltaTime, so the music fades from start to silence
		// over about three seconds. For example, musicVolume 600 starts at 0.6 and is 0.3 when i
		// is 0.5.
		float step = 1/3f;
		while(i <= 1){
			i += step * Time.deltaTime;
			backgroundMusic.volume = Mathf.Lerp (start, end, i);
			yield return new WaitForSeconds (step * Time.deltaTime);
		}
		Application.LoadLevelAsync(level);
	}
}
