/*
 * Runs one joystick practice step. Each physics tick, unless paused, it runs the check chosen by
 * checkMovement. That check calls Rotate on an arm part or the cab while its direction matches,
 * and reports whether a target angle has been reached. On success it activates EnableBeforeExit,
 * deactivates DisableBeforeExit and then itself. Up and down checks test the stick or the boom
 * depending on whether the current profile uses the SAE control type, and a completed boom-up
 * check records achievement slot 12 if it is still unset.
 */
using UnityEngine;
//this script handles the left and right joysticker moving
//desired user pracitce key movement laternally like if right joystick moves left 
//cam and track lock follow cam becomes active

public class JoystickTaskHandler : MonoBehaviour
{
    public enum CheckMovement { RightJoy_Left, RightJoy_Right, RightJoy_Up, RightJoy_Down,
        LeftJoy_Left, LeftJoy_Right, LeftJoy_Up, LeftJoy_Down, JoyStickDig_Up, JoyStick_StickIn,
        JoyStick_BucketClose, JoyStick_BoomLift}
    public CheckMovement checkMovement;




    public GameObject[] EnableBeforeExit;
    public GameObject[] DisableBeforeExit;

    /// <summary>
    /// Indexed by the enum's ordinal, so the assignments in the constructor must follow the enum's
    /// declaration order. The array has exactly one slot for each of the 12 values.
    /// </summary>
    CheckJoystickMovement[] CheckFunction = new CheckJoystickMovement[12];

    /// <summary>
    /// Fills the table at construction, before Unity sends any message, so FixedUpdate can use it
    /// from the first tick.
    /// </summary>
    private JoystickTaskHandler()
    {
       CheckFunction[0] = CheckRightJoy_Left;
       CheckFunction[1] = CheckRightJoy_Right;
       CheckFunction[2] = CheckRightJoy_Up;
       CheckFunction[3] = CheckRightJoy_Down;

       CheckFunction[4] = CheckLeftJoy_Left;
       CheckFunction[5] = CheckLeftJoy_Right;
       CheckFunction[6] = CheckLeftJoy_Up;
       CheckFunction[7] = CheckLeftJoy_Down;

       // Slot 8 matches JoyStickDig_Up and runs the boom-down dig check to 17.5.
       CheckFunction[8] = CheckJoystick_BoomDown_Dig;

       CheckFunction[9] = CheckJoystick_StickIn_Dig;

       CheckFunction[10] = CheckJoystick_BucketClose_Dig;

       CheckFunction[11] = CheckJoystick_BoomUp_Dig;
       

    }

    bool CheckRightJoy_Left()
    {
      return  Check_BucketClose(20f);
    }
    bool CheckRightJoy_Right()
    {
       return Check_BucketOpen(-130f);
    }
    bool CheckRightJoy_Up()
    {
        // RightJoy_Up checks stick out to -30 under SAE and boom down to 40 otherwise;
        // CheckLeftJoy_Up uses the same two checks the other way round.
        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
            == OptionsData.ControlType.SAE)
        {
            return Check_StickOut(-30f);
        }
        else
            return Check_BoomDown(40f);
    }
    bool CheckRightJoy_Down()
    {
        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
           == OptionsData.ControlType.SAE)
        {
            return Check_StickIn(0f);
        }
        else
            return Check_BoomUp(-10f);
             
    
    }

    bool CheckLeftJoy_Left()
    {
        // Calls Rotate while the cab's direction is -1. Once curAngle reaches 70 or more, it stops
        // the cab's audio, sets direction to 0 and calls Rotate once more before reporting
        // success.
        if (GameStateManager.Instance.driver.Cab.direction == -1)
            GameStateManager.Instance.driver.Cab.Rotate();

        if (GameStateManager.Instance.driver.Cab.rotateObjHost.curAngle >= 70)
        {
            GameStateManager.Instance.driver.Cab.rotateObjHost.audio.Stop();
            GameStateManager.Instance.driver.Cab.direction = 0;
            GameStateManager.Instance.driver.Cab.Rotate();
            return true;
        }

        return false;
    }
    bool CheckLeftJoy_Right()
    {

        if (GameStateManager.Instance.driver.Cab.direction == 1)
            GameStateManager.Instance.driver.Cab.Rotate();

        // Mirror of the left check: it finishes once curAngle is back at 0 or below.
        if (GameStateManager.Instance.driver.Cab.rotateObjHost.curAngle <= 0)
        {
           GameStateManager.Instance.driver.Cab.rotateObjHost.audio.Stop();
           GameStateManager.Instance.driver.Cab.direction = 0;
           GameStateManager.Instance.driver.Cab.Rotate();
           return true;
            
        }

        return false;

    }
    bool CheckLeftJoy_Up()
    {
        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
           == OptionsData.ControlType.SAE)
        {
            return Check_BoomDown(40);
        }
        else
        return Check_StickOut(-30f);
    }
    bool CheckLeftJoy_Down()
    {
        if (GameStateManager.Instance.profileManager.GetCurrentProfile().options.type
           == OptionsData.ControlType.SAE)
        {
            return Check_BoomUp(-10);
        }
        else
            return Check_StickIn(0);
    }

    bool CheckJoystick_BoomDown_Dig()
    {
        return Check_BoomDown(17.5f);
    }

    bool CheckJoystick_StickIn_Dig()
    {
        return Check_StickIn(30f);
    }

    bool CheckJoystick_BucketClose_Dig()
    {
        return Check_BucketClose(-8.5f);
    }

    bool CheckJoystick_BoomUp_Dig()
    {
        return Check_BoomUp(-25f);
    }

    /// <summary>
    /// Shared pattern for the six arm checks. Rotate is called while direction equals the sign for
    /// the motion: 1 for boom up, stick out and bucket open, -1 for boom down, stick in and bucket
    /// close. The check succeeds when curAngle is at or below angle for the 1 cases, or at or above
    /// it for the -1 cases, then sets direction to 0 and calls Rotate again. For example,
    /// Check_BoomUp(-10f) fails at curAngle 5 and succeeds at -12.
    /// </summary>
    bool Check_BoomUp(float angle)
    {
        if (GameStateManager.Instance.driver.Boom.direction == 1)
            GameStateManager.Instance.driver.Boom.Rotate();

        if (GameStateManager.Instance.driver.Boom.rotateObjHost.curAngle <= angle)
        {
            GameStateManager.Instance.driver.Boom.direction = 0;
            GameStateManager.Instance.driver.Boom.Rotate();

            // Saved only once, the first time a boom-up check succeeds while slot 12 is still
            // unset.
            if (!GameStateManager.Instance.profileManager.GetCurrentProfile().achievements.achievementArray[12])
            {
                GameStateManager.Instance.profileManager.GetCurrentProfile().SaveOnAchievementEarned(12);
            }
            return true;

        }

        return false;
    }

    bool Check_BoomDown(float angle)
    {
        if (GameStateManager.Instance.driver.Boom.direction == -1)
            GameStateManager.Instance.driver.Boom.Rotate();

        if (GameStateManager.Instance.driver.Boom.rotateObjHost.curAngle >= angle)
        {
            GameStateManager.Instance.driver.Boom.direction = 0;
            GameStateManager.Instance.driver.Boom.Rotate();
            return true;

        }

        return false;
    }

    bool Check_StickIn(float angle)
    {
        if (GameStateManager.Instance.driver.Stick.direction == -1)
            GameStateManager.Instance.driver.Stick.Rotate();

        if (GameStateManager.Instance.driver.Stick.rotateObjHost.curAngle >= angle)
        {
            GameStateManager.Instance.driver.Stick.direction = 0;
            GameStateManager.Instance.driver.Stick.Rotate();
            return true;

        }
        return false;
    }

    bool Check_StickOut(float angle)
    {

        if (GameStateManager.Instance.driver.Stick.direction == 1)
            GameStateManager.Instance.driver.Stick.Rotate();

        if (GameStateManager.Instance.driver.Stick.rotateObjHost.curAngle <= angle)
        {
            GameStateManager.Instance.driver.Stick.direction = 0;
            GameStateManager.Instance.driver.Stick.Rotate();
            return true;

        }
        return false;
    }

    bool Check_BucketClose(float angle)
    {
        if (GameStateManager.Instance.driver.Bucket.direction == -1)
            GameStateManager.Instance.driver.Bucket.Rotate();

        if (GameStateManager.Instance.driver.Bucket.rotateObjHost.curAngle >= angle)
        {
            GameStateManager.Instance.driver.Bucket.direction = 0;
            GameStateManager.Instance.driver.Bucket.Rotate();
            return true;

        }
        return false;
    }

    bool Check_BucketOpen(float angle)
    {

        if (GameStateManager.Instance.driver.Bucket.direction == 1)
            GameStateManager.Instance.driver.Bucket.Rotate();

        if (GameStateManager.Instance.driver.Bucket.rotateObjHost.curAngle <= angle)
        {

            GameStateManager.Instance.driver.Bucket.direction = 0;
             GameStateManager.Instance.driver.Bucket.Rotate();
            return true;

        }

        return false;
    }

    void FixedUpdate()
    {
        // While paused no check runs, so neither Rotate calls nor completion happen.
        if (GameStateManager.Instance.IsPaused()) return;
        

        // The check is re-run every tick until it returns true, and deactivating this object on
        // success stops further ticks.
        if (CheckFunction[(int)checkMovement]())
        {
            foreach (GameObject g in EnableBeforeExit)
            {
                g.SetActive(true);
            }
            foreach (GameObject g in DisableBeforeExit)
            {
                g.SetActive(false);
            }
            gameObject.SetActive(false);
        
        }
      
     }
    
    private delegate bool CheckJoystickMovement();
    
}
