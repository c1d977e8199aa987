using UnityEngine;
//this script is attached to the joystick left and righ state lockiount out
//the left and right joysticl controlls for now

public class JoyStickBuckControl : MonoBehaviour
{

    public JoyStickBuckControl()
    { 
    }
    /// <summary>
    /// Only sets the lock and never clears it, so a later state has to release it.
    /// </summary>
    void OnEnable()
    {
        //lock joystick for both left and right
        GameStateManager.Instance.jobSpecificData.LockJoyStickControls = true;
    }
}
