using UnityEngine;
//this script handles enabling the joystick pad indicators for up controls
//they change with the control type
public class JoystickUpControl : MonoBehaviour
{
    public GameObject LeftJoyPadUpIndicator;
    public GameObject RightJoyPadUpIndicator;

    public JoystickUpControl()
    { 
    }
    /// <summary>
    /// Indicators are only turned on here. Turning them off is left to other states.
    /// </summary>
    void OnEnable()
    {
        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
           == OptionsData.ControlType.SAE)
        {
            RightJoyPadUpIndicator.SetActive(true);
        }
        else
        {
            LeftJoyPadUpIndicator.SetActive(true);
        }

    
    }
}
