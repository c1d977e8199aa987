using UnityEngine;

//This script is called when the exit button is clicked
//to inform the user they did a good job

public class FreeplayComplete : MonoBehaviour
{

    public string windowHeading;

    public FreeplayComplete()
    {
       
    }
    /// <summary>
    /// Runs each time the object is turned on, so every enable pauses the game again.
    /// </summary>
    void OnEnable()
    {
        //pause the game and show the pause gui
        GameStateManager.Instance.SetPause(true);
        GameStateManager.Instance.gui.ShowFreePlayComplete(windowHeading);
    }

}
