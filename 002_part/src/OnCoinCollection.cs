/*
 * Handles one collectable: when a collider on one of two layers enters its trigger, collectionType
 * selects a handler. Coin handlers add credits to the current medallion's score and to the GUI
 * counter; medallion handlers pause the game, make ExcavatorPosition the job's reset pose, ignore
 * collision and select that medallion. Each handler ends in DestroyState, which applies the enable
 * and disable lists and hides the coin. Each frame, Update turns the coin to face the excavator.
 */
using UnityEngine;

public class OnCoinCollection : MonoBehaviour
{
    public enum CollectionType
    {
        Coin_Gold,
        Coin_Silver,
        Coin_Bronze,
        Coin_Medallion1,
        Coin_Medallion2,
        Coin_Medallion3,
    }

    /// <summary>
    /// Its integer value indexes CheckCollectedFunction, so the enum order must match the
    /// constructor's table.
    /// </summary>
    public CollectionType collectionType;

    public GameObject[] OnCollectionEnable;

    public GameObject[] OnCollectionDisable;

    public AudioClip collectionAudio;

    private Vector3 TargetPosition;

    private Quaternion TargetRotation;

    /// <summary>
    /// Assigned by MedallionCoins and read only by the medallion handlers.
    /// </summary>
    public Transform ExcavatorPosition;

    private delegate void CheckCollected();

    private CheckCollected[] CheckCollectedFunction = new CheckCollected[6];

    #region ConstructorAndCallBackAssociations

    /// <summary>
    /// Filled in the constructor so the table is ready before any trigger fires; its six slots
    /// match the six CollectionType values.
    /// </summary>
    private OnCoinCollection()
    {
        CheckCollectedFunction[0] = CheckCoinCollected_Gold;
        CheckCollectedFunction[1] = CheckCoinCollected_Silver;
        CheckCollectedFunction[2] = CheckCoinCollected_Bronze;
        CheckCollectedFunction[3] = CheckCoinCollected_Medallion1;
        CheckCollectedFunction[4] = CheckCoinCollected_Medallion2;
        CheckCollectedFunction[5] = CheckCoinCollected_Medallion3;
    }

    #endregion ConstructorAndCallBackAssociations

    private void CheckCoinCollected_Gold()
    {
        // Credits go to the medallion chosen by curMedallionId, e.g. gold adds 25 to MedallionSC
        // and 25 to the on-screen counter. Nothing is saved here.
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].MedallionSC += 25;

        MonoSingleton<GameStateManager>.Instance.PlaySound(collectionAudio);
        MonoSingleton<GameStateManager>.Instance.gui.scoopCredits.UpdateAdd(25);
        DestroyState();
    }

    private void CheckCoinCollected_Silver()
    {
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].MedallionSC += 10;

        MonoSingleton<GameStateManager>.Instance.PlaySound(collectionAudio);
        MonoSingleton<GameStateManager>.Instance.gui.scoopCredits.UpdateAdd(10);
        DestroyState();
    }

    private void CheckCoinCollected_Bronze()
    {
        MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].MedallionSC += 5;

        MonoSingleton<GameStateManager>.Instance.PlaySound(collectionAudio);
        MonoSingleton<GameStateManager>.Instance.gui.scoopCredits.UpdateAdd(5);
        DestroyState();
    }

    private void CheckCoinCollected_Medallion1()
    {
        // The sound plays after RepositionToMedallionLevel has already hidden this object.
        RepositionToMedallionLevel(0);

        MonoSingleton<GameStateManager>.Instance.PlaySound(collectionAudio);
    }

    private void CheckCoinCollected_Medallion2()
    {
        RepositionToMedallionLevel(1);

        MonoSingleton<GameStateManager>.Instance.PlaySound(collectionAudio);
    }

    private void CheckCoinCollected_Medallion3()
    {
        RepositionToMedallionLevel(2);

        MonoSingleton<GameStateManager>.Instance.PlaySound(collectionAudio);
    }

    /// <summary>
    /// Pauses and stores the spawn transform as the job's reset pose, so a later
    /// ResetExcavatorPositionRotation moves the excavator there. It then turns on collision
    /// ignoring and records medallionId for later score and message lookups.
    /// </summary>
    private void RepositionToMedallionLevel(int medallionId)
    {
        MonoSingleton<GameStateManager>.Instance.SetPause(true);

        MonoSingleton<GameStateManager>.Instance.jobSpecificData.ResetExcavatorPosition = ExcavatorPosition.position;
        MonoSingleton<GameStateManager>.Instance.jobSpecificData.ResetExcavatorRotation = ExcavatorPosition.rotation;

        MonoSingleton<GameStateManager>.Instance.SetIgnoreCollision(true);
        MonoSingleton<GameStateManager>.Instance.curMedallionId = medallionId;

        DestroyState();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Turns about the vertical axis only, by aiming at the excavator's x and z at this coin's
        // own height.
        transform.LookAt(new Vector3(MonoSingleton<GameStateManager>.Instance.Excavator.position.x, transform.position.y, MonoSingleton<GameStateManager>.Instance.Excavator.position.z));
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders on these two layers collect; all others are ignored.
        if (other.gameObject.layer == 13 || other.gameObject.layer == 14)
        {
            CheckCollectedFunction[(int)(collectionType)]();
        }
    }

    /// <summary>
    /// Applies the listed toggles before hiding itself; once hidden, the coin gets no more triggers
    /// or Update calls.
    /// </summary>
    private void DestroyState()
    {
        foreach (GameObject g in OnCollectionEnable)
        {
            g.SetActive(true);
        }

        foreach (GameObject g in OnCollectionDisable)
        {
            g.SetActive(false);
        }

        this.gameObject.SetActive(false);
    }
}
