/*
 * Places each medallion coin that the current profile has not completed at a random entry of
 * medallionData, and gives that coin's OnCoinCollection the matching excavator spawn transform.
 * Entries are drawn without replacement from a list of indices rebuilt on every enable.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MedallionCoins : MonoBehaviour
{
    public GameObject[] MedallionInGameCoins;

    private List<int> MedallionPosList = new List<int>();

    [System.Serializable]
    public class MedallionLocationData
    {
        public Transform MedallionCoinPos;
        public Transform Exc_Pos;
    }

    public MedallionLocationData[] medallionData;

    private int ChooseRandomint()
    {
        // The int overload of Random.Range excludes Count, so any remaining index can be picked.
        // Removing it shrinks the list by one per call.
        int newValue = UnityEngine.Random.Range(0, MedallionPosList.Count);
        int newInt = MedallionPosList[newValue];
        MedallionPosList.Remove(newInt);
        return newInt;
    }

    /// <summary>
    /// The list is filled anew on each enable, so no two coins share a spot.
    /// </summary>
    private void OnEnable()
    {
        MedallionPosList.Clear();
        for (int i = 0; i < medallionData.Length; i++)
        {
            MedallionPosList.Add(i);
        }

        // Handles exactly three medallions; completed ones are not drawn a spot and keep their
        // current active state.
        for (int i = 0; i < 3; i++)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().medallionData[i].Load();
            if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().medallionData[i].MedallionCompleted == 0)
            {
                MedallionInGameCoins[i].SetActive(true);
                int newpos = ChooseRandomint();
                OnCoinCollection medallionCoin = MedallionInGameCoins[i].GetComponent<OnCoinCollection>();
                MedallionLocationData newmData = medallionData[newpos];
                medallionCoin.ExcavatorPosition = newmData.Exc_Pos;
                MedallionInGameCoins[i].transform.position = newmData.MedallionCoinPos.position;
            }
        }
    }
}
