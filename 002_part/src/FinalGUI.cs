/*
 * Shows the closing message screen. Start sets the background rect, fills in three message texts
 * and wires four buttons to handlers. OnGUI draws all of them under the GameStateManager's
 * TRSMatrix once a short delay has passed. Every button plays the click clip through the manager.
 * The three link buttons each open a web page, and the next button schedules an asynchronous load
 * of nextLevel one second later.
 */
using UnityEngine;

public class FinalGUI : MonoBehaviour
{
    public GUIItemData LastMessageBG;
    public Camera currentCamera;

    public Collider Facebook;
    public Collider Twitter;
    public Collider Scoop;
    public GUIItemData nextButton;

    public float X;
    public float Y;
    public float Z;


    public Vector3 fromRotation;
    public Vector3 toRotation;
    public Vector3 fromCameraRotation;
    public Vector3 toCaameraRotation;
    public Vector3 fromCameraPosition; public Vector3 toCaameraPosition;

    public Transform[] Buttons;

    public Vector3 fromScale;
    public Vector3 toScale;


    public bool animate;
    public float Speed;

    private float t;


    public GUIItemData LastMessage;
    public GUIItemData LastMessage_Thanks;
    public GUIItemData LastMessage_More;

    public AudioSource audioSource;
    public AudioClip click;

    public GUIItemData facebook;
    public GUIItemData twitter;
    public GUIItemData calnozo;

    public int nextLevel;

    public void Start()
    {
        t = 0;

        LastMessageBG.rect = new Rect(-260.2f, -168.7f, 2070.4f, 1042f);

        nextButton.RegisterOnClick(OnNextButton);
        facebook.RegisterOnClick(OnFacebookButton);
        twitter.RegisterOnClick(OnTwitterButton);
        calnozo.RegisterOnClick(OnCalnozoButton);
        LastMessage.content.text = "Congratulations! Chuck's been adding fuel to " +
            "the fire building new jobs and challenges. Future jobs " +
            "are going to require more than just a bucket, so " +
            "Chuck is building a new Shop where you can get " +
            "fresh attachments and equipment.";
        LastMessage_Thanks.content.text = "Thanks for playing!";

        LastMessage_More.content.text = "To see what Chuck has up in his sleeve for the next " +
            "update, follow us or check our website:";

        LastMessageBG.InitTextureRect(new Rect(0, 0, 1615.2f, 1150f));
    }
    private void OnNextButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(click);
        // The IsInvoking check means extra clicks during the one-second delay schedule no second
        // load.
        if (!IsInvoking("LoadLevel"))
            Invoke("LoadLevel", 1f);

    }

    private void OnFacebookButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(click);
        Application.OpenURL("http://www.facebook.com/ExampleGamePage");

    }

    private void OnTwitterButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(click);
        Application.OpenURL("http://www.twitter.com/ExampleGameAccount");

    }

    private void OnCalnozoButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(click);
        Application.OpenURL("http://www.studio.example");

    }
    public void LateUpdate()
    {
        // t counts seconds since Start, so every item appears from the first OnGUI pass after 0.18
        // seconds.
        t += Time.deltaTime;
    }

    public void OnGUI()
    {
        // Set on every OnGUI pass, so the item rects are read in the coordinates of the manager's
        // TRSMatrix rather than raw pixels.
        GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;
        if (t > 0.18f)
        {
            LastMessageBG.Show();
            LastMessage.Show();
            LastMessage_Thanks.Show();
            LastMessage_More.Show();
            nextButton.Show();
            facebook.Show();
            twitter.Show();
            calnozo.Show();
        }
    }

    void LoadLevel()
    {
        // The load is asynchronous, so this screen stays up while the next scene loads.
        Application.LoadLevelAsync(nextLevel);
    }
}
