/*
 * Plays a scripted sequence of Chuck's messages when its object is enabled. A coroutine steps
 * through ChuksMessages in order. For each one it activates and deactivates the configured
 * objects, sets the movement pause, types the text character by character into the shared label
 * and waits the configured pauses. Then it calls the virtual EndMessage hook and deactivates the
 * object. A static counter of active scripts keeps the main game GUI disabled until the last
 * running sequence ends. OnGUI draws Chuck's picture and the typed text, but not while the
 * job-failed or options menu is open.
 */
using UnityEngine;
using System.Collections;

public class ChuksMessageScript : MonoBehaviour
{
    public ChuksMessage[] ChuksMessages;
    /// <summary>
    /// Seconds waited after each character. Each wait lasts at least one frame, so at 60 fps the
    /// 0.01 default types one character per frame.
    /// </summary>
    public float characterDelay = 0.01f;
    /// <summary>
    /// Text typed so far for the current page. OnGUI copies it into the shared label every frame.
    /// </summary>
    string TextToDisplay;
    float animationTime;
    Vector3 oldPosition;
    Quaternion oldRotation;
    private int j = -1;
    /// <summary>
    /// True while a message is being typed or held on screen.
    /// </summary>
    bool bShow;
    public bool showMenuOnStart;
    public bool ShowMenuOnEnd;
    /// <summary>
    /// Seconds of empty label between one message and the next.
    /// </summary>
    public float pauseBetweenMultiMessages;

    [System.Serializable]
    public class ChuksMessage
    {
        public int chuksMessageIndex;
        /// <summary>
        /// Seconds waited at each '&lt;' pause marker in the text.
        /// </summary>
        public float innerPause;
        /// <summary>
        /// Seconds the finished message stays visible.
        /// </summary>
        public float endPause;
        public GameObject[] EnableOnStart;
        public GameObject[] DisableOnStart;
        public GameObject[] EnableOnEnd;
        public GameObject[] DisableOnEnd;
        public bool pauseMovement;

    }

    /// <summary>
    /// Hooks for subclasses. OnEnableEndMessage runs when the sequence starts and EndMessage after
    /// the last message.
    /// </summary>
    public virtual void EndMessage() {}
    public virtual void OnEnableEndMessage() { }

    public void OnGUI()
    {
        // Nothing is drawn while the job-failed menu or the options menu is open, so Chuck does
        // not cover them.
        if (GameStateManager.Instance.gui.showJobFailedMenu || GameStateManager.Instance.gui.options)
        {
            return;
        }

        GUI.matrix = GameStateManager.Instance.TRSMatrix;
        // Depth 0 sets this drawing's order against OnGUI scripts that use other depths.
        GUI.depth = 0;
        GameStateManager.Instance.gui.ChuksPic.Show();

        if (bShow)
        {
            GameStateManager.Instance.gui.ChuksMessageLableData.content.text = TextToDisplay;
            GameStateManager.Instance.gui.ChuksMessageLableData.Show();
        }
    }

    /// <summary>
    /// Number of enabled message scripts. Only when the last one is disabled does the main GUI come
    /// back on.
    /// </summary>
    public static int count = 0;
    public void OnEnable()
    {
        GameStateManager.Instance.gui.enableGUI = false;
        GameStateManager.Instance.gui.showMenuBar = showMenuOnStart;
        StartCoroutine("ChuksMessageEngine");
        count++;
    }

    public void OnDisable()
    {
        // During application quit the counter and the GUI are left alone, since GameStateManager
        // may already be gone.
        if (GameStateManager.Quitting) return;

        count--;
        // The implicit Unity null checks skip the re-enable if the manager or its gui has been
        // destroyed.
        if (count == 0 && GameStateManager.Instance && GameStateManager.Instance.gui)
        {
            GameStateManager.Instance.gui.enableGUI = true;
        }
    }

    IEnumerator ChuksMessageEngine()
    {
        float step = 0;

        // The start hook and the menu check run only after the first frame has ended.
        yield return new WaitForEndOfFrame();

        OnEnableEndMessage();
        // If a blocking menu is already open, the sequence waits one frame and deactivates without
        // showing anything and without calling EndMessage.
        if (GameStateManager.Instance.gui.showJobFailedMenu || GameStateManager.Instance.gui.options)
        {
            yield return 1;
            gameObject.SetActive(false);
            yield break;
        }
        foreach (ChuksMessage cm in ChuksMessages)
        {
            bShow = true;
            foreach (GameObject g in cm.EnableOnStart)
            {
                g.SetActive(true);
            }
            foreach (GameObject g in cm.DisableOnStart)
            {
                g.SetActive(false);
            }
            GameStateManager.Instance.SetPause(cm.pauseMovement);
            j++;
            // Going through chucksWindow also adds this message to the history panel.
            string Text = GameStateManager.Instance.gui.chucksWindow.GetMessage(cm.chuksMessageIndex);
            Text = Text.Replace('|', '\n');
            TextToDisplay = string.Empty;
            int i = 0;
            int zero = 0;
            if (Text.Length > 0)
            {
                // A random voice clip, picked from the whole ChuksAudio array because the upper
                // bound of the integer Random.Range is exclusive, plays once for each message that
                // has text.
                int ChuksRandomAudio = Random.Range(0, GameStateManager.Instance.gui.ChuksAudio.Length);
                GameStateManager.Instance.gui.PlayGUISound(GameStateManager.Instance.gui.ChuksAudio[ChuksRandomAudio]);

                foreach (char c in Text)
                {
                    // i is the 1-based position of the current character, used to cut out the page
                    // text at a pause.
                    i++;
                    // '{' starts a new page: the shown text is cleared, zero marks where the page
                    // begins, and no character delay is added.
                    if (c == '{')
                    {
                        TextToDisplay = string.Empty;
                        zero = i;
                        continue;
                    }

                    if (c == '<')
                    {
                        // Takes the page text up to just before the '<'. For "Hi<", i is 3 and
                        // zero is 0, so Substring(0, 2) gives "Hi".
                        string Text1 = Text.Substring(zero, i - 1 - zero);
                        GameStateManager.Instance.gui.ChuksMessageLableData.content.text = Text1;
                        // A '<' is never shown. It adds innerPause, and then the usual
                        // characterDelay below.
                        step = cm.innerPause;
                        while (step > 0)
                        {
                            // All waits count Time.deltaTime, so they run in scaled game time.
                            step -= Time.deltaTime;
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    else
                    {
                        TextToDisplay += c;
                    }
                    
                    step = characterDelay;
                    while (step > 0)
                    {
                        step -= Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }                    
                }
            }
            step = cm.endPause;
            while (step > 0)
            {
                step -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            bShow = false;
            // The end lists are applied after endPause, once the text has disappeared.
            foreach (GameObject g in cm.EnableOnEnd)
            {
                g.SetActive(true);
            }
            foreach (GameObject g in cm.DisableOnEnd)
            {
                g.SetActive(false);
            }

            // Clears the shared label so the next message, or the next script, starts empty.
            GameStateManager.Instance.gui.ChuksMessageLableData.content.text = string.Empty;
            
            step = pauseBetweenMultiMessages;
            while (step > 0)
            {
                step -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        // If a blocking menu opened during the sequence, the menu bar setting is left alone.
        // EndMessage still runs.
        if (GameStateManager.Instance.gui.showJobFailedMenu || GameStateManager.Instance.gui.options)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            GameStateManager.Instance.gui.showMenuBar = ShowMenuOnEnd;
        }

        EndMessage();
        // Deactivating triggers OnDisable, which lowers the counter and may turn the main GUI back
        // on.
        gameObject.SetActive(false);
    }
}
