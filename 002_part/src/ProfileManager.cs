/*
 * Keeps the list of player profiles, at most five, and which one is current. It persists them
 * through PlayerPrefs under profileCount, lastActiveProfile and one username key per index. Each
 * profile is a ProfileData component on an instance of ProfileDataPrefab, parented under the
 * Transform given to the constructor, and that component's Save, Load and Delete handle the
 * profile's own data.
 */
using UnityEngine;
using System.Collections.Generic;  

public class ProfileManager
{
    public enum JobRequestApproval
    {
        Approved = 0,
        Noway = 1,
        StartYoung = 2
    };
    
    ProfileData currentProfile;
    public List<ProfileData> profiles = new List<ProfileData>();
	public Transform ProfileDataPrefab = null;
    Transform parent = null;

    int lastActiveProfile = -1;

    public ProfileManager(Transform p)
    {
        parent = p;
    }

    public ProfileData GetCurrentProfile()
    {
        return currentProfile;
    }

    /// <summary>
    /// Returns 0 when the name is taken, 1 after creating the profile and making it current, and -1
    /// once five profiles exist. lastActiveProfile is left unchanged.
    /// </summary>
    public int CreateNew(string name)
    {
        //Check if a profile with the same name exists.
        foreach (ProfileData profile in profiles)
        {
            if (profile.userName == name)
                return 0;
        }

        if (profiles.Count < 5)
        {
            Transform prefObj = (Transform)Object.Instantiate(ProfileDataPrefab);
			Object.DontDestroyOnLoad(prefObj.gameObject);
    		currentProfile = prefObj.GetComponent<ProfileData>();
    		currentProfile.userName = name;
            currentProfile.SetJobData();
    		prefObj.parent = parent;
    		
    		
    		profiles.Add(currentProfile);
            return 1;

        }
        return -1;
    }

    public void SetProfile(string name)
    {
        for (int i = 0; i < profiles.Count; ++i)
        {
            if (profiles[i].userName == name)
            {
                currentProfile = profiles[i];
                lastActiveProfile = i;
                return;
            }
        }
    }

    /// <summary>
    /// Unlike SetProfile(string), this leaves lastActiveProfile as it was, so SaveProfiles keeps
    /// the earlier index.
    /// </summary>
    public void SetProfile(int i)
    {
        currentProfile = profiles[i];
    }
    /// <summary>
    /// Destroys the in-memory objects and rebuilds from PlayerPrefs. A missing count reads as 0 and
    /// leaves the list empty.
    /// </summary>
    public void LoadProfiles()
    {
        foreach (ProfileData data in profiles)
        {
            GameObject.Destroy(data.gameObject);
        }
        profiles.Clear();
		
		currentProfile = null;
	 
        // A missing lastActiveProfile key also reads 0, which selects the first loaded profile.
        lastActiveProfile = PlayerPrefs.GetInt("lastActiveProfile");
        int count = PlayerPrefs.GetInt("profileCount");
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                string name = PlayerPrefs.GetString("username" + i);
                Transform prefObj = (Transform)Object.Instantiate(ProfileDataPrefab);
				prefObj.parent = parent;
				ProfileData data = prefObj.GetComponent<ProfileData>();
                data.userName = name;
                data.SetJobData();
                data.Load();
                profiles.Add(data);
            }
            if (lastActiveProfile > -1)
            {
                currentProfile = profiles[lastActiveProfile];
            }
        }
    }

    public void SaveProfiles()
    {
        // Keys are rewritten by list position. Deleting B from A, B, C saves profileCount 2 with
        // username0 A and username1 C; the old username2 key stays but is never read.
        PlayerPrefs.SetInt("lastActiveProfile", lastActiveProfile);
        PlayerPrefs.SetInt("profileCount", profiles.Count);
		if(profiles.Count > 0)
		{
	        for (int i = 0; i < profiles.Count; ++i)
	        {
	            PlayerPrefs.SetString("username" + i.ToString(), profiles[i].userName);
	            profiles[i].Save();
	        }
		}
    }

    /// <summary>
    /// Needs a current profile. Saving -1 means the next LoadProfiles makes no profile current.
    /// </summary>
    public void DeleteProfile()
    {
        profiles.Remove(currentProfile);
        currentProfile.Delete();
        lastActiveProfile = -1;
        currentProfile = null;
        SaveProfiles();
    }

    public void DeleteAll()
    {
        foreach (ProfileData data in profiles)
        {
            data.Delete();            
        }
        profiles.Clear();
        // Clears every PlayerPrefs key, not only the profile keys. currentProfile stays set until
        // LoadProfiles resets it.
        PlayerPrefs.DeleteAll();
        lastActiveProfile = -1;
    }
}
