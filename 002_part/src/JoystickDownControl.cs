/*
 * Locks the joysticks on enable and shows one pad-down indicator chosen by the profile's control
 * type: the left one under SAE, the right one otherwise.
 */
using UnityEngine;
//this script locks boom down
//its attached to the boom down state

public class JoystickDownControl : MonoBehaviour
{
    public GameObject LeftJoyPadDownIndicator;
    public GameObject RightJoyPadDownIndicator;

    public JoystickDownControl()
    { 
    }
    void OnEnable()
    {
        GameStateManager.Instance.jobSpecificData.LockJoyStickControls = true;

        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
           == OptionsData.ControlType.SAE)
        {
            LeftJoyPadDownIndicator.SetActive(true);
        }
        else
        {
            RightJoyPadDownIndicator.SetActive(true);
        }
    }
}
