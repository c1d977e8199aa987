/*
 * Stores one job's medallion completion flag and score in PlayerPrefs, under keys built from the
 * owning profile's userName, "JD", the jobId and an MC or MSC suffix.
 */
using UnityEngine;

public class MedallionData : MonoBehaviour
{
    public int MedallionCompleted;

    public int jobId;

    public int MedallionSC;

    // The owner is the ProfileData this medallion belongs to.
    private string userName { get { return transform.parent.GetComponent<ProfileData>().userName; } }

    /// <summary>
    /// Missing keys read as 0, meaning not completed.
    /// </summary>
    public void Load()
    {
        // E.g. userName player1 with jobId 4 reads keys player1JD4MC and player1JD4MSC.
        MedallionCompleted = PlayerPrefs.GetInt(userName + "JD" + jobId.ToString() + "MC");
        MedallionSC = PlayerPrefs.GetInt(userName + "JD" + jobId.ToString() + "MSC");
    }

    public void Save()
    {
        // Needs a ProfileData on the parent; otherwise reading userName throws before anything is
        // written.
        PlayerPrefs.SetInt(userName + "JD" + jobId.ToString() + "MC", MedallionCompleted);
        PlayerPrefs.SetInt(userName + "JD" + jobId.ToString() + "MSC", MedallionSC);
    }

    public void Delete()
    {
        PlayerPrefs.DeleteKey(userName + "JD" + jobId.ToString() + "MC");
        PlayerPrefs.DeleteKey(userName + "JD" + jobId.ToString() + "MSC");
    }
}
