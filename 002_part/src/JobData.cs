/*
 * Holds one job's progress for a profile and persists it in PlayerPrefs. Keys are built from the
 * profile's userName, "JD", the job id and a short suffix. Start takes the ProfileData from the
 * parent, so Load, Save and Delete need Start to have run and jobId to be set. The _XP and _SC
 * reward fields are not read or written by these methods.
 */
using UnityEngine;

public class JobData : MonoBehaviour {
	/// <summary>
	/// The id is part of every key as text, so an unset id of −1 gives keys containing "JD-1".
	/// </summary>
	public int jobId =-1;
	public int scoopCreditsBeforeJobStart = 0;
	public int XPBeforeJobStart = 0;
	public int locked = 1;
	public int CompletedOnce =0;
	public float JobTime =0.0f;
	public float TimeBonus = 0;
	public int SafetyBonus = 0;
	public int achievementCounter =0;
	
	public ProfileData Profile;
	
	public float StartTime;
	public float EndTime;

	/// <summary>
	/// Reward amounts set from outside; they are kept in memory only and are not saved under this
	/// job's keys.
	/// </summary>
	public int Flawless_XP = 0;
	public int SpeedDemon_XP = 0;
	public int PristinePaycheck_XP =0;
	public int SlowPoke_XP = 0;
	
	public int LollyGagger_XP = 0;
	public int HorsePower_XP = 0;
	public int LeadFoot_XP =0;
	
	public int SlowPoke_SC =0;
	public int LollyGagger_SC =0;
	public int HorsePower_SC =0;
	public int LeadFoot_SC =0;
	
	public int JobCompletion_XP =0;
	public int SafetyBonus_XP =0;
	
	public int JobCompletion_SC =0;
	public int SafetyBonus_SC = 0;

	
	public void Start(){
		// Requires a ProfileData on the parent transform; its userName prefixes every key this job
		// uses.
		Profile = transform.parent.GetComponent<ProfileData>();
	}
	
	/// <summary>
	/// Keys that were never saved read back as 0, so a fresh profile loads locked as 0 rather than
	/// the field's default of 1, and every counter and time as zero.
	/// </summary>
	public void Load(){
		string currentProfile = Profile.userName;
		
		// Example: for userName "player1" and jobId 3 the key is "player1JD3LCK".
		locked = PlayerPrefs.GetInt(currentProfile+"JD"+jobId.ToString()+"LCK");
		
		scoopCreditsBeforeJobStart = PlayerPrefs.GetInt(currentProfile+"JD"+jobId.ToString()+"SCBS");
		XPBeforeJobStart = PlayerPrefs.GetInt(currentProfile+"JD"+jobId.ToString()+"XPBS");
		CompletedOnce = PlayerPrefs.GetInt(currentProfile+"JD"+jobId.ToString()+"JCO");
		JobTime = PlayerPrefs.GetFloat(currentProfile+"JD"+jobId.ToString()+"JT");
		achievementCounter = PlayerPrefs.GetInt(currentProfile+"JD"+jobId.ToString()+"AC");
		TimeBonus = PlayerPrefs.GetFloat(currentProfile+"JD"+jobId.ToString()+"TB");
		SafetyBonus = PlayerPrefs.GetInt(currentProfile+"JD"+jobId.ToString()+"SB");
		
		StartTime = PlayerPrefs.GetFloat(currentProfile+"JD"+jobId.ToString()+"JST");
		EndTime = PlayerPrefs.GetFloat(currentProfile+"JD"+jobId.ToString()+"JET");
		
	}
	
	/// <summary>
	/// Writes the same ten keys Load reads, through the PlayerPrefs setters; this method does not
	/// call PlayerPrefs.Save.
	/// </summary>
	public void Save(){
		string currentProfile = Profile.userName;
		
		PlayerPrefs.SetInt(currentProfile+"JD"+jobId.ToString()+"LCK",locked);
		
		PlayerPrefs.SetInt(currentProfile+"JD"+jobId.ToString()+"SCBS",scoopCreditsBeforeJobStart);
		PlayerPrefs.SetInt(currentProfile+"JD"+jobId.ToString()+"XPBS",XPBeforeJobStart);
		PlayerPrefs.SetInt(currentProfile+"JD"+jobId.ToString()+"JCO",CompletedOnce);
		PlayerPrefs.SetFloat(currentProfile+"JD"+jobId.ToString()+"JT",JobTime);
		PlayerPrefs.SetInt(currentProfile+"JD"+jobId.ToString()+"AC",achievementCounter);
		PlayerPrefs.SetFloat(currentProfile+"JD"+jobId.ToString()+"TB",TimeBonus);
		PlayerPrefs.SetInt(currentProfile+"JD"+jobId.ToString()+"SB",SafetyBonus);
		
		PlayerPrefs.SetFloat(currentProfile+"JD"+jobId.ToString()+"JST",StartTime);
		PlayerPrefs.SetFloat(currentProfile+"JD"+jobId.ToString()+"JET",EndTime);
		
	}
	
	public void Delete(){
		string currentProfile = Profile.userName;
		
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"LCK");
		
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"SCBS");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"XPBS");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"JCO");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"JT");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"AC");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"TB");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"SB");
		
		// ACP, JAT and MP are removed here but never written by Save, so Delete clears more keys
		// than this class stores.
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"ACP");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"JST");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"JET");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"JAT");
		PlayerPrefs.DeleteKey(currentProfile+"JD"+jobId.ToString()+"MP");
	}
}
