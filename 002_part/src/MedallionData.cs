using UnityEngine;

/// <summary>
/// Completion flag and credits of one medallion, stored in PlayerPrefs per player and job.
/// </summary>
public class MedallionData : MonoBehaviour
{
    public int MedallionCompleted;

    public int jobId;

    public int MedallionSC;

    private string userName;

    private void Start()
    {
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile() != null)
        {
            userName = MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().userName;
        }
    }

    /// <summary>
    /// userName is set in Start; before that it is null and the key has no player part. Missing
    /// keys read as 0, meaning not completed.
    /// </summary>
    public void Load()
    {
        // Keys combine user name, "JD", job id and a suffix, e.g. user "sam", job 4 gives
        // "samJD4MC".
        MedallionCompleted = PlayerPrefs.GetInt(userName + "JD" + jobId.ToString() + "MC");
        MedallionSC = PlayerPrefs.GetInt(userName + "JD" + jobId.ToString() + "MSC");
    }

    public void Save()
    {
        PlayerPrefs.SetInt(userName + "JD" + jobId.ToString() + "MC", MedallionCompleted);
        PlayerPrefs.SetInt(userName + "JD" + jobId.ToString() + "MSC", MedallionSC);
    }

    public void Delete()
    {
        PlayerPrefs.DeleteKey(userName + "JD" + jobId.ToString() + "MC");
        PlayerPrefs.DeleteKey(userName + "JD" + jobId.ToString() + "MSC");
    }
}
