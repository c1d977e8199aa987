/*
 * Draws one of two fixed medallion messages with OnGUI under the manager's TRSMatrix, fading it
 * in, holding it for one second and fading it out. TextIndex picks the message, and Start adds the
 * current medallion's score to the completion message.
 */
using System.Collections;

using UnityEngine;

public class MedallionFlash : MonoBehaviour
{
    public Rect TextRect;

    public int TextIndex;

    public GUIStyle TextStyle;

    private float t;

    public Color color;

    public float Speed = 1.5f;

    private string[] Texts = new string[]
    {
        "Medallion Level Unlocked!",
        "Medallion Level Complete!"
    };

    private void Start()
    {
        color.a = 0;
        StartCoroutine("Fade");
        // Appended once per instance, e.g. MedallionSC 35 adds a second line reading +$35.
        Texts[1] += "\n+$" + MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().medallionData[MonoSingleton<GameStateManager>.Instance.curMedallionId].MedallionSC;
    }

    private void OnGUI()
    {
        GUI.color = color;

        // The previous GUI.matrix is restored after drawing, so other OnGUI code keeps its own
        // scaling.
        Matrix4x4 temp = GUI.matrix;
        GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;

        GUI.Label(TextRect, Texts[TextIndex], TextStyle);
        GUI.matrix = temp;
    }

    private IEnumerator Fade()
    {
        while (color.a < 1.0f)
        {
            // At the default Speed of 1.5 each fade takes about two thirds of a second.
            t += Time.deltaTime * Speed;
            color.a = Mathf.Lerp(0.0f, 1.0f, t);

            yield return new WaitForEndOfFrame();
        }

        color.a = 1;
        float step = 1;

        while (step > 0)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        t = 0.0f;
        while (color.a > 0.0f)
        {
            t += Time.deltaTime * Speed;
            color.a = Mathf.Lerp(1.0f, 0.0f, t);

            yield return new WaitForEndOfFrame();
        }

        color.a = 0;
        yield return new WaitForEndOfFrame();
    }
}
