/*
 * Shows one message from a fixed table, picked by TextIndex, in a GUI box that fades in, holds for
 * about a second, fades out and then deactivates itself. The regular GUI is turned off for the
 * whole fade and turned back on at the end. OnEnable plays textAudio if set, resets the fade,
 * fills the box and centers it on a 1024-wide layout. OnGUI draws the box on every GUI pass with
 * the faded color under GameStateManager's TRSMatrix.
 */
using UnityEngine;
using System.Collections;

//This script is called to show the text that informs the user what they completed
public class ShowTaskText : MonoBehaviour
{
    //this index indicates which message to read and how long to read it for
    public int TextIndex;
    /// <summary>
    /// Fade progress fed to Mathf.Lerp; it runs from 0 to 1 once for each fade direction and is
    /// reset between them.
    /// </summary>
    float t = 0;
    public Color color;
    public AudioClip textAudio;
    public GUIItemData backGround;

    //speed at which the ui appears
    public float Speed = 1.5f;

    //contains all messages the user needs to see after they complete a task
    string[] messages =  new string[]
    {
      
        //0-4
        "Camera and Track Lock Out",

        "Camera and Track Lock Out Complete!",

        "Accelerometer Controls",
        "Accelerometer Controls Complete!",
        "Stick, Swing, Boom, And Bucket",            

        //5-8
        "Stick, Swing, Bucket, and Boom Complete!",
        "Calibrate Device",
        "Digging",
        "Digging Complete!",


        //9-31
        "Driver's Ed Complete",
        
        AchievmentsData.Achievements[0] + "\n" +
        "+" + AchievmentsData.AchievementsXP[0] + "XP",

        AchievmentsData.Achievements[1] + "\n" +
        "+" + AchievmentsData.AchievementsXP[1] + "XP",

        AchievmentsData.Achievements[2] + "\n" +
        "+" + AchievmentsData.AchievementsXP[2] + "XP",

        AchievmentsData.Achievements[3] + "\n" +
        "+" + AchievmentsData.AchievementsXP[3] + "XP",

        AchievmentsData.Achievements[4] + "\n" +
        "+" + AchievmentsData.AchievementsXP[4] + "XP",

        AchievmentsData.Achievements[5] + "\n" +
        "+" + AchievmentsData.AchievementsXP[5] + "XP",
        
        AchievmentsData.Achievements[6] + "\n" +
        "+" + AchievmentsData.AchievementsXP[6] + "XP",

        AchievmentsData.Achievements[7] + "\n" +
        "+" + AchievmentsData.AchievementsXP[7] + "XP",

        AchievmentsData.Achievements[8] + "\n" +
        "+" + AchievmentsData.AchievementsXP[8] + "XP",

        AchievmentsData.Achievements[9] + "\n" +
        "+" + AchievmentsData.AchievementsXP[9] + "XP",
        
        AchievmentsData.Achievements[10] + "\n" +
        "+" + AchievmentsData.AchievementsXP[10] + "XP",

        AchievmentsData.Achievements[11] + "\n" +
        "+" + AchievmentsData.AchievementsXP[11] + "XP",

        AchievmentsData.Achievements[12] + "\n" +
        "+" + AchievmentsData.AchievementsXP[12] + "XP",

        AchievmentsData.Achievements[13] + "\n" +
        "+" + AchievmentsData.AchievementsXP[13] + "XP",

        AchievmentsData.Achievements[14] + "\n" +
        "+" + AchievmentsData.AchievementsXP[14] + "XP",

        AchievmentsData.Achievements[15] + "\n" +
        "+" + AchievmentsData.AchievementsXP[15] + "XP",

        AchievmentsData.Achievements[16] + "\n" +
        "+" + AchievmentsData.AchievementsXP[16] + "XP",

        string.Empty,
        string.Empty,

        AchievmentsData.Achievements[19] + "\n" +
        "+" + AchievmentsData.AchievementsXP[19] + "XP",

        AchievmentsData.Achievements[20] + "\n" +
        "+" + AchievmentsData.AchievementsXP[20] + "XP",

        AchievmentsData.Achievements[21] + "\n" +
        "+" + AchievmentsData.AchievementsXP[21] + "XP",

        //32-42
        "Teleporting to puzzle...Hopscotch\n" + "Please Wait...",

        "Teleporting to puzzle...Walk the Plank\n" + "Please Wait...",

        "Teleporting to puzzle...Front, Back, Slide to Slide\n" + "Please Wait...",

        "Teleporting to puzzle...Gap Tooth\n" + "Please Wait...",

        "Teleporting to puzzle...Slide N' Ride\n" + "Please Wait...",

        "Skin It to Win It\n" + "Darth Excavador Skin Unlocked!",

        "Hopscotch Puzzle Unlocked",

        "Walk the Plank Puzzle Unlocked",

        "Front, Back, Slide to Slide Puzzle Unlocked",

        "Gap Tooth Puzzle Unlocked",

        "Slide N' Ride Puzzle Unlocked"

      
    
      

    };




  
    /// <summary>
    /// TextIndex must lie in 0 to 42, the table's 43 entries; each listed achievement's text sits
    /// at its achievement index plus 10.
    /// </summary>
    void OnEnable()
    {
        if (textAudio != null)
        {
            GameStateManager.Instance.PlaySound(textAudio);
        }

        
        // Alpha and t start at 0 so the fade begins invisible.
        color.a = 0;
        // Both must be zero before the coroutine starts, since StartCoroutine runs Fade up to its
        // first yield at once and Fade reads them.
        t = 0;
        StartCoroutine("Fade");
        //set gui content and position
        backGround.content.text = messages[TextIndex];

        // Centers the box on a 1024-unit width but only ever moves it right: a 400-wide box at x
        // 200 moves to 312, while one already at x 350 stays put.
        float pos = (1024 - backGround.rect.width) / 2;
        if (pos > backGround.rect.x)
        {
            backGround.rect.x = pos;
        }
       
    }

    void OnGUI()
    {
        GUI.color = color;

        // The previous matrix is restored after drawing so other OnGUI code is not drawn under
        // TRSMatrix.
        Matrix4x4 matrix = GUI.matrix;
        GUI.matrix = GameStateManager.Instance.TRSMatrix;
        backGround.Show();
        GUI.matrix = matrix;

    }

    IEnumerator Fade()
    {

        //disable regular gui
        GameStateManager.Instance.gui.enableGUI = false;
        while (color.a < 1.0f)
        {
            // With Speed 1.5, t passes 1 after about 0.67 seconds, where Lerp clamps to 1 and the
            // loop ends; the fade out takes the same time.
            t += Time.deltaTime * Speed;
            color.a = Mathf.Lerp(0.0f, 1.0f, t);
            yield return new WaitForEndOfFrame();
        }
        color.a = 1.0f;

       
        float step = 1f;

        while (step > 0)
        {
          step -= Time.deltaTime;
          yield return new WaitForEndOfFrame();
        }

        // Reset so the fade out starts from full opacity; left at 1 or more, Lerp would return 0
        // on the first step.
        t = 0;

        while (color.a > 0.0f)
        {
            t += Time.deltaTime * Speed;
            color.a = Mathf.Lerp(1.0f, 0.0f, t);
            
            yield return new WaitForEndOfFrame();
        }

        color.a = 0.0f;
       
        yield return new WaitForEndOfFrame();

        //enable the regular gui
        GameStateManager.Instance.gui.enableGUI = true;

        // Deactivating ends OnGUI drawing, and re-enabling the object plays the message again from
        // OnEnable.
        gameObject.SetActive(false);


    
    }
}
