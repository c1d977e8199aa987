/*
 * Persists one player profile in PlayerPrefs and prefixes every key with the profile's userName,
 * so several profiles can coexist. AchievmentsData and OptionsData each load, save and delete
 * their own keys. ProfileData calls them together with its own totals, job data, portal keys and
 * collectables. Missing keys read back as 0, so a never-saved profile loads with no achievements,
 * zero totals and zero volumes. Delete removes every key it knows about and then destroys the
 * profile's GameObject.
 */
using UnityEngine;

[System.Serializable]
public class AchievmentsData{
/// <summary>
/// One unlock flag per achievement, indexed like Achievements and AchievementsXP; Load, Save and
/// Delete walk exactly 22 entries.
/// </summary>
public bool [] achievementArray = new bool[22];
static public string[] Achievements = new string[]{
	"Spin That Track"
	,"Hanging a Roger"
	,"Ramp Rider"
	,"Serpentine Navigator"
	,"Cashin' Out"
	,"Can ya dig it?"
	,"Solid Dump"
	,"Big Tipper"
	,"Drive By"
	,"Hector the Collector"
	,"Ridin'Dirty"
	,"Fire In the Hole"
	,"Driver's Ed"
	,"Bucket In the Air, like you just don't care"
	,"Pick Pocket"
	,"Reach Around"
	,"Ditchin' Out"
	,"Super Natural Speed"
	,"Cash Cow"
	,"Back On Track"
	,"Swervin"
	,"King of the Hill"
};

/// <summary>
/// XP granted per achievement, at the same index as Achievements; for example index 0, "Spin That
/// Track", grants 150.
/// </summary>
static public int[] AchievementsXP = new int []{150
	,250
	,250
	,300
	,600
	,300
	,300
	,350
	,250
	,350
	,250
	,300
	,0
	,250
	,300
	,350
	,400
	,2000
	,2000
	,350	
	,400	
	,800};

		public void Load(string name){      
				for(int i=0;i<22;i++)    
				{        
						// Reset first, so a slot with no saved key ends up false rather than
						// keeping an earlier value.
						achievementArray[i]=false;    
						int val = PlayerPrefs.GetInt(name+"AC"+i.ToString());
						// Any positive value counts as unlocked; Save only ever writes 0 or 1.
						if(val>0)        
						{            
								achievementArray[i] = true;
						}        
				}      
		}     
	 
		public void Save(string name)   
		{       
				for(int i=0;i<22;i++)        
				{            
						int val = 0;            
						if(achievementArray[i])
						{                
								val=1;            
						}           
						PlayerPrefs.SetInt(name+"AC"+i.ToString(), val);                      
				}   
		}   
	 
		public void Delete(string name){
			for(int i=0;i<22;i++)
			{
				PlayerPrefs.DeleteKey(name+"AC"+i.ToString());
			}
		}
}

[System.Serializable]
public class OptionsData{
	public float soundFXVolume;
	public float musicVolume;
	public float ExcavatorVolume;
	public enum ControlType{ 
		ISO,
		SAE
	};
	public ControlType type = ControlType.ISO; 

	public bool advancedControls = false;

	public void Load(string name){
		// A missing key yields 0, which is ISO.
		type = (ControlType)PlayerPrefs.GetInt(name+"ODCT");
		soundFXVolume=PlayerPrefs.GetFloat(name+"ODSV");
		musicVolume=PlayerPrefs.GetFloat(name+"ODMV");
		ExcavatorVolume=PlayerPrefs.GetFloat(name+"ODEV");
		// Stored as an int because PlayerPrefs has no bool; any nonzero value reads as true.
		advancedControls = PlayerPrefs.GetInt(name+"ODAC")==0?false:true;
	}

	public void Save(string name){
		PlayerPrefs.SetInt(name+"ODCT", (int)type);
		PlayerPrefs.SetFloat(name+"ODSV",soundFXVolume);
		PlayerPrefs.SetFloat(name+"ODMV",musicVolume);
		PlayerPrefs.SetFloat(name+"ODEV",ExcavatorVolume);
		PlayerPrefs.SetInt(name+"ODAC",advancedControls?1:0);
	}

	public void Delete(string name){
		PlayerPrefs.DeleteKey(name+"ODCT");
		PlayerPrefs.DeleteKey(name+"ODSV");
		PlayerPrefs.DeleteKey(name+"ODMV");
		PlayerPrefs.DeleteKey(name+"ODEV");
		PlayerPrefs.DeleteKey(name+"ODAC");
	}
}

public class ProfileData : MonoBehaviour{
	public string userName;
	public AchievmentsData achievements;
	public int totalScoopCredits=0;
	public int totalXP = 0;
	public OptionsData options;
	public JobData []jobData;
	public int []portalKey;
	public int []collectables;
	public int currentSkin;
	public bool []skins;
	/// <summary>
	/// Runs when Unity starts the component, so portal keys are read with whatever userName holds
	/// at that moment. Skins are not read from PlayerPrefs: after Start, skin 0 is unlocked and
	/// skin 1 locked.
	/// </summary>
	public void Start(){
		jobData = this.GetComponentsInChildren<JobData>();
		// Five portal key slots; a key saved by SavePortalKey with a number above 4 is never
		// loaded back.
		portalKey = new int[5];
		LoadPortalKeys();
		
		this.skins = new bool[2];
		skins[0] = true;
		skins[1] = false;
	}

	/// <summary>
	/// Relies on jobData from Start or SetJobData; collectables is never allocated in this class,
	/// and LoadCollectables fills whatever length it has.
	/// </summary>
	public void Load (){
		LoadCollectables ();
		achievements.Load(userName);
		totalScoopCredits = PlayerPrefs.GetInt(userName+"SC");
		totalXP = PlayerPrefs.GetInt(userName+"XP");
		currentSkin = PlayerPrefs.GetInt(userName+"CS");
		options.Load(userName);
		foreach(JobData j in jobData){
			j.Load();
		}
	}

	/// <summary>
	/// Also links each JobData back to this profile, which the lookup in Start does not do.
	/// </summary>
	public void SetJobData(){
		jobData = this.GetComponentsInChildren<JobData>();
		foreach (JobData j in jobData) {
			j.Profile=this;
		}
	}

	/// <summary>
	/// Portal keys and collectables are not written here; SavePortalKey and SaveCollectable save
	/// them one at a time.
	/// </summary>
	public void Save(){
		achievements.Save(userName);
		PlayerPrefs.SetInt (userName + "SC", totalScoopCredits);
		PlayerPrefs.SetInt(userName + "XP", totalXP);
		options.Save(userName);
		foreach(JobData j in  jobData){
			j.Save();
		}

		PlayerPrefs.SetInt(userName + "CS", currentSkin);
	}

	/// <summary>
	/// Writes only the XP total, without a full Save.
	/// </summary>
	public void SaveTotalXP(){
		PlayerPrefs.SetInt(userName+"XP",this.totalXP);
	}

	public void SaveTotalSC(){
		PlayerPrefs.SetInt(userName+"SC",this.totalScoopCredits);
	}

	/// <summary>
	/// Works on the profile returned by GetCurrentProfile: marks the achievement, saves that
	/// profile's flags and adds the XP from AchievementsXP, then SaveTotalXP writes this instance's
	/// totalXP. Example: index 4 adds 600 XP. An index outside 0..21 throws.
	/// </summary>
	public void SaveOnAchievementEarned(int AchievementIndex){
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[AchievementIndex] = true;
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().achievements.Save(MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().userName);
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().totalXP += AchievmentsData.AchievementsXP[AchievementIndex];
		SaveTotalXP();
		MonoSingleton<GameStateManager>.Instance.LogAnalytics("Achievement:"+AchievmentsData.Achievements[AchievementIndex]);
	}

	public void SavePortalKey(int key){
		// Stores 1 under the key number; LoadPortalKeys later reads it into portalKey[key].
		PlayerPrefs.SetInt(userName+"PK"+key.ToString(), 1);
		MonoSingleton<GameStateManager>.Instance.LogAnalytics("PortalKey Acquired:"+key.ToString());
	}

	public void LoadPortalKeys(){
		for(int i=0; i<portalKey.Length; i++){
				portalKey[i] = PlayerPrefs.GetInt(userName+"PK"+i.ToString());
			}
	}

	public void SaveCollectable(int collectable){
		PlayerPrefs.SetInt (userName+"MC"+collectable.ToString(), 1);
		MonoSingleton<GameStateManager>.Instance.LogAnalytics("Puzzle Finished:"+collectable.ToString());
	}

	/// <summary>
	/// Each slot becomes 1 if SaveCollectable stored that number, otherwise 0.
	/// </summary>
	public void LoadCollectables(){
		for(int i=0; i<collectables.Length; i++){
			collectables[i] = PlayerPrefs.GetInt(userName+"MC"+i.ToString());
		}
	}

	/// <summary>
	/// All keys are deleted using userName before DestroyImmediate removes the GameObject;
	/// medallionData must be assigned, or its loop throws.
	/// </summary>
	public void Delete(){
		achievements.Delete(this.userName);
		PlayerPrefs.DeleteKey(userName+"SC");
		PlayerPrefs.DeleteKey(userName+"XP");
		PlayerPrefs.DeleteKey(userName+"CS");
		options.Delete(this.userName);

		foreach(JobData j in  jobData){
			j.Delete();
		}

		foreach(MedallionData m in medallionData){
			m.Delete();
		}
		for(int i=0; i<collectables.Length; i++){
			PlayerPrefs.DeleteKey(userName+"MC"+i.ToString());
		}
		for(int i=0; i<portalKey.Length; i++){
			PlayerPrefs.DeleteKey (userName+"PK"+i.ToString());
		}
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// Used only by Delete in this class, where each entry deletes its own saved data.
	/// </summary>
	public MedallionData []medallionData;
}
