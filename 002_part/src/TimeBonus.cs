/*
 * On enable, sets the current job's SlowPoke_XP on the profile to 250 when the job timer's min
 * value is above 1.
 */
using UnityEngine;

public class TimeBonus : MonoBehaviour
{
    public Timer jobTimer;

    private int currjobIndex;

    private void OnEnable()
    {
        //At One Minute Bonus "Slow Poke" Achievement
        if (jobTimer.min > 1)
        {
            // The test is strictly greater, so min 2 sets the bonus and min 1 leaves it unchanged.
            currjobIndex = MonoSingleton<GameStateManager>.Instance.curJobId;
            MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().jobData[currjobIndex].SlowPoke_XP = 250;
        }
    }
}
