/*
 * A Chuck message sequence that ends a job. Collisions are ignored while it plays. When it
 * finishes it reports success, shows the job-failed menu, or both, depending on the two flags.
 */
using UnityEngine;

public class ChukEndJobMessage : ChuksMessageScript
{
    public bool jobFailed;
    public bool jobSuccess;

    public override void OnEnableEndMessage()
    {
        GameStateManager.Instance.SetIgnoreCollision(true);
    }
    /// <summary>
    /// Runs after the last message. Both flags may be set, and then success is reported before the
    /// failed menu is shown. With neither flag set, nothing happens.
    /// </summary>
    public override void EndMessage()
    {
        if (jobSuccess)
        {
            GameStateManager.Instance.OnJobSuccess();
        }
        if (jobFailed)
        {
            GameStateManager.Instance.gui.ShowJobFailed();
        }
    }
}
