using UnityEngine;
//this script is attached to the joystick boom up state
//locks joystick controls just making the boom go up
public class JoyStickBoomUpControl : MonoBehaviour
{
    public GameObject LeftJoyPadDownIndicator;
    public GameObject RightJoyPadDownIndicator;

    public JoyStickBoomUpControl()
    { 
    }
    /// <summary>
    /// Locks the joysticks so only the scripted boom motion can run. The indicator side swaps with
    /// the control type.
    /// </summary>
    void OnEnable()
    {
        GameStateManager.Instance.jobSpecificData.LockJoyStickControls = true;

        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
            == OptionsData.ControlType.SAE)
        {
            RightJoyPadDownIndicator.SetActive(true);
        }
        else
        {
            LeftJoyPadDownIndicator.SetActive(true);
        }
    
    }
    void LateUpdate()
    {
        // Rotate is called only while direction is 1, so the boom keeps moving up until something
        // changes direction.
        if(GameStateManager.Instance.driver.Boom.direction == 1)
            GameStateManager.Instance.driver.Boom.Rotate();
    }
}
