/*
 * Runs one on-screen directional pad, left or right by type, that turns a screen position into a
 * direction and an extent. A caller stores the touch in curPos, calls HandleInput each frame, and
 * reads m_Direction and m_Extent or GetExtent; UnHandleInput or UnHandleInputInstant clear the pad
 * when the touch ends. CalculateJoyStick maps the position into the pad's -1..1 space and picks
 * one of sixteen direction textures and an extent band. lock_position lets a touch that slid off
 * the pad keep steering from the pad's edge.
 */
using UnityEngine;
using System.Collections;

public class JoyPadHandler : MonoBehaviour
{
    #region ENUMS
    /// <summary>
    /// Passed to the manager's OnConsoleButton to say which pad's toggle changed.
    /// </summary>
    public enum Type
    {
        Left,
        Right
    }

    /// <summary>
    /// GetExtent turns these into 0, 0.5, 0.75 and 1.
    /// </summary>
    public enum TouchExtent
    {
        None,
        Middle,
        Far,
        Beyond
    }
    #endregion
    public Type type;
    #region VARIABLES
    private bool lock_position;              //Don't let the rect move when touch is off it !

    public Vector2 curPos;
    public Color JoyStickcolor;

    public bool xInverted;
    public bool yInverted;

    public float XThreshold;
    public float YThreshold;
    #endregion

    #region PROPERTIES

    public TouchExtent m_Extent = TouchExtent.None;
    public Vector2 m_Direction;

    #endregion

    #region INTERFACE
    public Rect TextureRect;
    public Texture NormalTexture;
    public Texture[] JoyPadInnerTextures;
    public Texture[] JoyPadOuterTextures;

    public Texture CurrentTexture;

    public Texture ConsoleTexture;

    public GUIItemData ConsoleButtons;
    public AudioClip onConsoleButtonAudioOn;
    public AudioClip onConsoleButtonAudioOff;

    public Rect ExtentRect;
    public Texture ExtentTexture;
    public Texture ClickedTexture;
    public float ClickRectWidth;
    public float ClickRectHeight;
    /// <summary>
    /// Highlight around the touch: it eases toward ClickRectWidth by ClickRectHeight while held and
    /// shrinks toward zero on release.
    /// </summary>
    private Rect ClickRect;
    public float ClickSpeed;
    #endregion

    #region INTERNAL

    private Rect scaledExtentRect;
    private float scaledRectWidth_2;
    private float scaledRectHeight_2;

    private Vector2 newPos;
    #endregion

    public bool showRed;

    void Start()
    {
        CurrentTexture = NormalTexture;
        // ExtentRect is in the GUI reference layout, so it is scaled by the manager's ratios to
        // compare with curPos; with horizRatio 1.5 an x of 100 becomes 150.
        scaledExtentRect = new Rect(ExtentRect.x * MonoSingleton<GameStateManager>.Instance.horizRatio, ExtentRect.y * MonoSingleton<GameStateManager>.Instance.vertRatio,
            ExtentRect.width * MonoSingleton<GameStateManager>.Instance.horizRatio, ExtentRect.height * MonoSingleton<GameStateManager>.Instance.vertRatio);
        scaledRectWidth_2 = scaledExtentRect.width / 2;
        scaledRectHeight_2 = scaledExtentRect.height / 2;
        ConsoleButtons.RegisterOnToggle(OnConsoleButtons);
    }


    public void OnConsoleButtons(bool b)
    {
        // While console buttons are disabled, bVal is flipped back and the manager is not told.
        if (MonoSingleton<GameStateManager>.Instance.disableConsoleButtons)
        {
            ConsoleButtons.bVal = !ConsoleButtons.bVal;
            return;
        }
        MonoSingleton<GameStateManager>.Instance.OnConsoleButton(type, b);
        // Sounds play only while the track is unlocked: the on clip when switched on, the off clip
        // when switched off, each only if assigned.
        if (!MonoSingleton<GameStateManager>.Instance.isTrackLocked)
        {
            if (onConsoleButtonAudioOn)
            {
                if (b)
                    MonoSingleton<GameStateManager>.Instance.PlaySound(onConsoleButtonAudioOn);
            }
            if (onConsoleButtonAudioOff)
            {
                if (!b)
                    MonoSingleton<GameStateManager>.Instance.PlaySound(onConsoleButtonAudioOff);
            }
        }
    }

    public void SetConsoleButton(bool b)
    {
        ConsoleButtons.SetToggleValue(b);
    }

    public float GetExtent()
    {
        if (m_Extent == TouchExtent.None)
            return 0.0f;
        if (m_Extent == TouchExtent.Middle)
            return 0.5f;
        if (m_Extent == TouchExtent.Far)
            return 0.75f;
        return 1.0f;
    }

    /// <summary>
    /// Returns true when the touch steers the pad. With calculateNewPos, pos becomes its offset
    /// from the rect centre divided by the half-sizes: centre x 200 and half-width 100 map pos.x
    /// 250 to 0.5. Without it, pos is taken as already in that space.
    /// </summary>
    private bool CalculateJoyStick(Vector2 pos, bool calculateNewPos)
    {
        // A zero position is treated as no touch.
        if (pos.magnitude > 0)
        {
            newPos = pos;

            if (calculateNewPos)
            {
                newPos.x = newPos.x - scaledExtentRect.x - scaledRectWidth_2;
                newPos.x = newPos.x / scaledRectWidth_2;
                newPos.y = newPos.y - scaledExtentRect.y - scaledRectHeight_2;
                newPos.y = newPos.y / scaledRectHeight_2;
            }

            // Only points inside the unit circle count; rect corners outside it return false.
            if (newPos.magnitude <= 1 && newPos.magnitude > 0)
            {
                if (!Mathf.Approximately(ClickRect.width, ClickRectWidth))
                {
                    ClickRect.width = Mathf.SmoothStep(ClickRect.width, (ClickRectWidth), (Time.deltaTime) * ClickSpeed);
                    ClickRect.height = Mathf.SmoothStep(ClickRect.height, (ClickRectHeight), (Time.deltaTime) * ClickSpeed);
                }
                ClickRect.x = curPos.x - ClickRect.width * 0.5f;
                ClickRect.y = curPos.y - ClickRect.height * 0.5f;
                // Asin of y over length gives -90 to 90 degrees, and adding 90 gives 0 to 180.
                // Negative x mirrors that into 180 to 360, and without xInverted it is mirrored
                // once more. The result falls into sixteen 22.5-degree sectors, so each texture
                // array needs sixteen entries. Example: newPos (0.5, 0) gives 90, mirrored to 270,
                // index 12.
                float ang = Mathf.Asin((1.0f * newPos.y) / (newPos.magnitude));
                ang = (Mathf.PI / 2.0f) + ang;
                if (newPos.x < 0)
                    ang = (Mathf.PI * 2f) - ang;
                if (!xInverted)
                    ang = (Mathf.PI * 2f) - ang;
                ang = (Mathf.Rad2Deg) * ang;
                if (ang >= 360)
                    ang = ang - 360;
                int index = (int)Mathf.Floor(ang / (22.5f));
                // Bands are squares, not rings. Below 0.3 on both axes is a dead zone that returns
                // false and drops the lock. Below 0.6 is Middle, and below 0.9 is Far with the
                // outer textures. Anything else is Beyond, which keeps the previous texture.
                if (Mathf.Abs(newPos.x) < 0.3f && Mathf.Abs(newPos.y) < 0.3f)
                {
                    CurrentTexture = JoyPadInnerTextures[index];
                    m_Extent = TouchExtent.None;
                    lock_position = false;
                    return false;
                }
                else if (Mathf.Abs(newPos.x) < 0.6f && Mathf.Abs(newPos.y) < 0.6f)
                {
                    CurrentTexture = JoyPadInnerTextures[index];
                    m_Extent = TouchExtent.Middle;
                }
                else if (Mathf.Abs(newPos.x) < 0.9f && Mathf.Abs(newPos.y) < 0.9f)
                {
                    CurrentTexture = JoyPadOuterTextures[index];
                    m_Extent = TouchExtent.Far;
                }
                else if (Mathf.Abs(newPos.x) <= 1f && Mathf.Abs(newPos.y) <= 1f)
                {
                    m_Extent = TouchExtent.Beyond;
                }
                lock_position = true;
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Clears the outputs, then computes them from curPos if it lies inside the pad rect. If that
    /// gives no input but the lock from a previous touch is set, the touch's unit direction from
    /// the centre is used as the pad position instead.
    /// </summary>
    public bool HandleInput()
    {
        m_Extent = TouchExtent.None;
        m_Direction = Vector3.zero;

        bool input = false;
        if (scaledExtentRect.Contains(curPos))
        {
            input = CalculateJoyStick(curPos, true);
        }

        if (!input && lock_position)
        {
            m_Extent = TouchExtent.Beyond;
            if (!Approximately(ClickRect.width, ClickRectWidth))
            {
                ClickRect.width = Mathf.SmoothStep(ClickRect.width, (ClickRectWidth), (Time.deltaTime) * ClickSpeed);
                ClickRect.height = Mathf.SmoothStep(ClickRect.height, (ClickRectHeight), (Time.deltaTime) * ClickSpeed);
            }
            else
                ClickRect.height = ClickRectHeight;
            Vector2 v = (curPos - scaledExtentRect.center).normalized;
            ClickRect.x = scaledExtentRect.x + (scaledExtentRect.width / 2) + (v.x * scaledRectWidth_2) - (ClickRect.width / 2);
            ClickRect.y = scaledExtentRect.y + (scaledExtentRect.height / 2) + (v.y * scaledRectHeight_2) - (ClickRect.height / 2);

            input = CalculateJoyStick(v, false);
        }

        if (input)
        {
            m_Direction = Vector3.zero;
            // An axis is kept only when it passes its threshold and the other does not, and the
            // full vector is used when both pass. With both thresholds at 0.2, (0.5, 0.1) gives
            // (0.5, 0) and (0.5, 0.4) stays (0.5, 0.4).
            if (Mathf.Abs(newPos.x) > XThreshold && Mathf.Abs(newPos.y) < YThreshold)
                m_Direction.x = newPos.x;
            if (Mathf.Abs(newPos.y) > YThreshold && Mathf.Abs(newPos.x) < XThreshold)
                m_Direction.y = newPos.y;
            if (Mathf.Abs(newPos.y) > YThreshold && Mathf.Abs(newPos.x) > XThreshold)
                m_Direction = newPos;
            if (xInverted)
                m_Direction.x = -m_Direction.x;
            if (yInverted)
                m_Direction.y = -m_Direction.y;
        }
        else
        {
            m_Extent = TouchExtent.None;
            CurrentTexture = NormalTexture;
        }
        return input;
    }

    public void OnGUI()
    {
        // The pad, its texture and the toggle are drawn under the manager's TRSMatrix. The
        // highlight is drawn after the previous matrix is restored, since ClickRect is built from
        // the scaled rect.
        Matrix4x4 oldMatrix = GUI.matrix;
        GUI.matrix = MonoSingleton<GameStateManager>.Instance.TRSMatrix;

        GUI.DrawTexture(TextureRect, ConsoleTexture);

        Color oldColor;
        oldColor = GUI.color;
        GUI.color = JoyStickcolor;
        GUI.DrawTexture(TextureRect, CurrentTexture);
        GUI.color = oldColor;
        ConsoleButtons.Show();
        GUI.DrawTexture(ExtentRect, ExtentTexture);
        GUI.matrix = oldMatrix;

        // GUI.color is left red or white when OnGUI returns.
        if (showRed)
            GUI.color = Color.red;
        else
            GUI.color = Color.white;
        GUI.DrawTexture(ClickRect, ClickedTexture);


    }

    /// <summary>
    /// Clears the outputs at once and shrinks the highlight over following frames in a coroutine.
    /// </summary>
    public void UnHandleInput()
    {
        StartCoroutine(UnHandle());
        
    }

    public void UnHandleInputInstant()
    {
        lock_position = false;
        m_Extent = TouchExtent.None;
        m_Direction = Vector3.zero;
        CurrentTexture = NormalTexture;
        ClickRect.width = 0;
        ClickRect.height = 0;
        ClickRect.x = ClickRect.x + ClickRectWidth / 2.0f;
        ClickRect.y = ClickRect.y + ClickRectHeight / 2.0f;
    }

    IEnumerator UnHandle()
    {
        lock_position = false;
        m_Extent = TouchExtent.None;
        m_Direction = Vector3.zero;
        CurrentTexture = NormalTexture;
        while (true)
        {
            // Ends once the width is within 1 of zero, or when a new touch sets the lock again.
            if (Approximately(ClickRect.width, 0))
                break;
            if (lock_position)
                break;
            ClickRect.width = Mathf.SmoothStep(ClickRect.width, 0, (Time.deltaTime) * ClickSpeed * 2);
            ClickRect.height = Mathf.SmoothStep(ClickRect.height, 0, (Time.deltaTime) * ClickSpeed * 2);
            ClickRect.x = Mathf.SmoothStep(ClickRect.x, (ClickRect.x + ClickRectWidth / 2.0f), (Time.deltaTime) * ClickSpeed);
            ClickRect.y = Mathf.SmoothStep(ClickRect.y, (ClickRect.y + ClickRectHeight / 2.0f), (Time.deltaTime) * ClickSpeed);
            yield return new WaitForSeconds(Time.deltaTime);
        }

    }

    private bool Approximately(float a, float b)
    {
        // Treats values less than 1 apart as equal, a far wider tolerance than
        // Mathf.Approximately.
        return Mathf.Abs(a - b) < 1;
    }

}
