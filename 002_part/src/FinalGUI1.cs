/*
 * A smaller closing screen with no message texts. Start wires the next button and three link
 * buttons to handlers. OnGUI draws them under the GameStateManager's TRSMatrix once 0.15 seconds
 * have passed since Start. Each button plays the click clip; the link buttons open a web page, and
 * the next button schedules an asynchronous load of nextLevel one second later.
 */
using UnityEngine;

public class FinalGUI1 : MonoBehaviour
{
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


    public AudioSource audioSource;
    public AudioClip click;

    public GUIItemData facebook;
    public GUIItemData twitter;
    public GUIItemData calnozo;

    public int nextLevel;

    public void Start()
    {
        t = 0;
        nextButton.RegisterOnClick(OnNextButton);
        facebook.RegisterOnClick(OnFacebookButton);
        twitter.RegisterOnClick(OnTwitterButton);
        calnozo.RegisterOnClick(OnCalnozoButton);
    }
    private void OnNextButton()
    {
        MonoSingleton<GameStateManager>.Instance.PlaySound(click);
        // Only one load is scheduled, however often the button is pressed during the one-second
        // wait.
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
        // Accumulated here and read by OnGUI for the appearance delay.
        t += Time.deltaTime;
    }

    public void OnGUI()
    {
        GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;
        if (t > 0.15f)
        {
            nextButton.Show();
            facebook.Show();
            twitter.Show();
            calnozo.Show();
        }
    }

    void LoadLevel()
    {
        // Asynchronous, so the buttons stay drawn while the scene loads.
        Application.LoadLevelAsync(nextLevel);
    }
}
