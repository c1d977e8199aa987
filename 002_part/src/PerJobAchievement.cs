/*
 * Checks one achievement per instance in LateUpdate, using checkAchievement to pick a condition
 * method, and skips the check while the excavator is in medallion drive. When a condition holds,
 * the achievement at AchievementIndex is saved on the current profile, XP is added, a sound plays,
 * and DestroyState enables EnableBeforeExit objects and hides this object, which ends the checks.
 * On enable the object hides itself at once if the profile already holds that achievement.
 */
using UnityEngine;

public class PerJobAchievement : MonoBehaviour
{
    public enum CheckAchievement
    {
        Achivement_SpinThatTrack,
        Achivement_CanYaDigIt,
        Achivement_SolidDump,
        Achivement_BigTipper,
        Achivement_RidinDirty,
        Achivement_FireIntheHole,
        Achivement_OuttadaPark,
        Achivement_DitchinOut
    }

    /// <summary>
    /// Its integer value indexes CheckAchievementFunction, so the enum order must match the
    /// constructor's table.
    /// </summary>
    public CheckAchievement checkAchievement;

    public DroppingListener droppingListener;

    public int AchievementIndex;

    public AudioClip AchievementSound;

    public GameObject[] EnableBeforeExit;

    /// <summary>
    /// Seconds of unbroken forward movement, reset to zero whenever forward movement stops.
    /// </summary>
    private float AccelTime;

    private delegate void CheckJobAchievement();

    private CheckJobAchievement[] CheckAchievementFunction = new CheckJobAchievement[8];

    #region ConstructorAndCallBackAssociations

    /// <summary>
    /// The table's eight slots match the eight CheckAchievement values.
    /// </summary>
    private PerJobAchievement()
    {
        CheckAchievementFunction[0] = CheckAchievement_SpinThatTrack;
        CheckAchievementFunction[1] = CheckAchievement_CanYaDigIt;
        CheckAchievementFunction[2] = CheckAchievement_SolidDump;
        CheckAchievementFunction[3] = CheckAchievement_BigTipper;
        CheckAchievementFunction[4] = CheckAchievement_RidinDirty;
        CheckAchievementFunction[5] = CheckAchievement_FireIntheHole;
        CheckAchievementFunction[6] = CheckAchievement_OuttadaPark;
        CheckAchievementFunction[7] = CheckAchievement_DitchinOut;
    }

    #endregion ConstructorAndCallBackAssociations

    #region CallBacksForCheckingAchievemnets

    private void CheckAchievement_SpinThatTrack()
    {
        // Needs 1.5 seconds of unbroken forward movement, e.g. about 90 moving frames in a row at
        // 60 fps; one frame without forward movement starts the count over.
        if (MonoSingleton<GameStateManager>.Instance.excavatorMovement.isMovingForward())
        {
            AccelTime += Time.deltaTime;
        }
        else
        {
            AccelTime = 0.0f;
        }

        if (AccelTime >= 1.5f)
        {
            AccelTime = 0.0f;
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(AchievementIndex);
            MonoSingleton<GameStateManager>.Instance.gui.AddXP();
            MonoSingleton<GameStateManager>.Instance.PlaySound(AchievementSound);

            DestroyState();
        }
    }

    private void CheckAchievement_CanYaDigIt()
    {
        // Earned when dirtAmount is over 2 and the bucket's rotateObjHost sits above world height
        // 0.
        if (droppingListener.diggingManager.dirtAmount > 2)
        {
            if (MonoSingleton<GameStateManager>.Instance.driver.Bucket.rotateObjHost.transform.position.y > 0.0f)
            {
                MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(AchievementIndex);
                MonoSingleton<GameStateManager>.Instance.gui.AddXP();
                MonoSingleton<GameStateManager>.Instance.PlaySound(AchievementSound);

                DestroyState();
            }
        }
    }

    //Dump in the truck
    private void CheckAchievement_SolidDump()
    {
        // Earned on the first LateUpdate in which truckDropManager reports justDropped.
        if (droppingListener.truckDropManager.justDropped)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(AchievementIndex);
            MonoSingleton<GameStateManager>.Instance.gui.AddXP();
            MonoSingleton<GameStateManager>.Instance.PlaySound(AchievementSound);

            DestroyState();
        }
    }

    private void CheckAchievement_BigTipper()
    {
        // Needs exact equality, so a scoopId that passes totalScoops without equalling it never
        // earns this.
        if (droppingListener.scoopId == droppingListener.totalScoops)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(AchievementIndex);
            MonoSingleton<GameStateManager>.Instance.gui.AddXP();
            MonoSingleton<GameStateManager>.Instance.PlaySound(AchievementSound);

            DestroyState();
        }
    }

    /// <summary>
    /// Runs the forward-movement timer only while the load condition holds; when it fails,
    /// AccelTime is neither advanced nor reset, so earlier time is kept.
    /// </summary>
    private void CheckAchievement_RidinDirty()
    {
        if (droppingListener.diggingManager.dirtAmount > 2)
        {
            if (MonoSingleton<GameStateManager>.Instance.driver.Bucket.rotateObjHost.transform.position.y > 0.0f)
            {
                CheckAchievement_SpinThatTrack();
            }
        }
    }

    //Drop into the lateral ditch
    private void CheckAchievement_FireIntheHole()
    {
        if (droppingListener.LDitchDropManager.justDropped)
        {
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(AchievementIndex);
            MonoSingleton<GameStateManager>.Instance.gui.AddXP();
            MonoSingleton<GameStateManager>.Instance.PlaySound(AchievementSound);

            DestroyState();
        }

    }

    /// <summary>
    /// Has no condition, so an instance set to this value never fires.
    /// </summary>
    private void CheckAchievement_OuttadaPark()
    {
    }

    private void CheckAchievement_DitchinOut()
    {
        // Uses the same all-scoops condition as BigTipper but saves this instance's own
        // AchievementIndex.
        CheckAchievement_BigTipper();
    }

    #endregion CallBacksForCheckingAchievemnets

    private void OnEnable()
    {
        // Already earned: the object hides at once, so LateUpdate never checks it.
        if (MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[AchievementIndex])
        {
            this.gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        // While MedallionDrive is on no check runs, and AccelTime keeps its value.
        if (MonoSingleton<GameStateManager>.Instance.excavatorMovement.MedallionDrive)
        {
            return;
        }

        CheckAchievementFunction[(int)(checkAchievement)]();
    }

    private void DestroyState()
    {
        foreach (GameObject g in EnableBeforeExit)
        {
            g.SetActive(true);
        }

        this.gameObject.SetActive(false);
    }
}
