/*
 * Shows a scrolling list of 22 achievements for the current profile, with a check image beside
 * each row and a back button that returns to the main menu. Start sizes the scroll content once
 * and wires the back button. Each OnEnable reloads the profile's unlock flags and plays the
 * window's sound. OnGUI then draws each row from the label text table, styled by whether that flag
 * is set.
 */
using UnityEngine;

public class AchievementsWindow : MonoBehaviour
{
    public GUIItemData BackGroundBox;
    public Rect rcAchievementsArea;
    public GUIItemData BackButton;
    public GUISkin AchievementSkin;
    public GameObject MainMenuObject;
    /// <summary>
    /// Unlock flags from the current profile, reloaded on every enable and indexed 0 to 21 by the
    /// draw loop.
    /// </summary>
    bool[] boolArray;
    public float yMargin;
    public Rect lableRect;
    /// <summary>
    /// Current scroll offset, kept between frames so the list does not jump back to the top.
    /// </summary>
    Vector2 scrollPos;
    /// <summary>
    /// Inner content area of the scroll view, sized in Start.
    /// </summary>
    Rect viewRect;
    public Texture ActiveAchievement;
    public Texture InactiveAchievement;
    public float CheckxDistance;
    public float CheckyMargin;
    public float CheckWidth;
    public float CheckHeight;
    /// <summary>
    /// Switches back only while the main menu is inactive, so a repeated click after the switch
    /// does nothing.
    /// </summary>
    public void OnBackButton()
    {
        if (!MainMenuObject.activeSelf)
        {
            MainMenuObject.SetActive(true);
            gameObject.SetActive(false);
        }
    }
    void Start()
    {
        // Content height covers all 22 rows with their margins. For example, a 30 px label and a
        // 10 px margin give 22 × 40 = 880.
        viewRect.height = (lableRect.height) * 22 + (yMargin * 22);
        // Content is 35 px narrower than the visible area.
        viewRect.width = rcAchievementsArea.width - 35;
        BackButton.RegisterOnClick(OnBackButton);
    }

    public void OnEnable()
    {
        // Read on enable rather than in Start, so a change of profile or a newly earned
        // achievement shows the next time the window opens.
        boolArray = GameStateManager.Instance.profileManager.GetCurrentProfile().achievements.achievementArray;
        // The profile's effect volume is scaled down by 1000 before it is given to the
        // AudioSource.
        GetComponent<AudioSource>().volume = GameStateManager.Instance.profileManager.GetCurrentProfile().options.soundFXVolume/1000;
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }

    public void OnGUI()
    {
        // Layout rects are in the game's reference coordinates and are mapped to the screen
        // through the shared matrix.
        GUI.matrix = GameStateManager.Instance.TRSMatrix;
        GUISkin previous = GUI.skin;
        // The achievement skin is swapped in only for this window and put back at the end of
        // OnGUI, so other OnGUI drawers keep their own skin.
        GUI.skin = AchievementSkin;
        BackGroundBox.Show();
        // Neither scrollbar is forced on; one appears only when viewRect exceeds
        // rcAchievementsArea.
        scrollPos = GUI.BeginScrollView(rcAchievementsArea, scrollPos, viewRect, false, false);
        for (int i = 0; i < 22; i++)
        {

            Rect lRect = lableRect;
            // Each row moves down by one label height plus the margin. For example, row 3 with a
            // 30 px label and a 10 px margin sits 120 px below lableRect.y.
            lRect.y += i * (lableRect.height + yMargin);
            // The check image is placed relative to its row, offset by CheckxDistance and
            // CheckyMargin, with a fixed CheckWidth by CheckHeight size.
            Rect checkRect = lRect;
            checkRect.x += CheckxDistance;
            checkRect.y += CheckyMargin;
            checkRect.width = CheckWidth;
            checkRect.height = CheckHeight;
            if (boolArray[i])
            {
                // Either texture may be left unassigned; then only the label is drawn.
                if (ActiveAchievement!=null)
                    GUI.DrawTexture(checkRect, ActiveAchievement);
                GUI.Label(lRect, AchievmentsData.Achievements[i]);
            }
            else
            {
                if (InactiveAchievement != null)
                    GUI.DrawTexture(checkRect, InactiveAchievement);
                // Locked achievements use the skin's "Inactive" label style instead of the default
                // label style.
                GUI.Label(lRect, AchievmentsData.Achievements[i], "Inactive");
            }
        }
        GUI.EndScrollView();
        BackButton.Show();
        GUI.skin = previous;
    }
}
