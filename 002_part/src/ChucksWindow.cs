/*
 * Holds Chuck's full message table together with a scrollable history of the messages already
 * shown. ChuksMessageScript fetches each message through GetMessage, which records the index and
 * grows the scroll content to fit. Show, called from outside, draws the window, the back button
 * and the history, newest entry first, with the typing markup stripped. ClearQueue empties the
 * history.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable, so Unity stores its inspector fields inside whatever component holds it.
/// </summary>
[System.Serializable]
public class ChucksWindow
{
    /// <summary>
    /// The private parameterless constructor stays usable by Unity's serializer and sets
    /// messageCount from the static table.
    /// </summary>
    ChucksWindow()
    {
        messageCount = messages.Length;
    }

    /// <summary>
    /// Message scripts refer to entries by position, so entries must not be inserted, removed or
    /// reordered without updating every chuksMessageIndex. Markup: '&lt;' is a typing pause, '{'
    /// starts a fresh page, and '|' is a line break. The history view removes '&lt;' and '{' and turns
    /// '|' into newlines. Some entries are near-duplicates with different
    /// indices, and both may be in use. Entries that begin with many "\n" push their text down the
    /// label.
    /// </summary>
    public static string[] messages = {
                           "Howdy Greenhorn! The name's Chuck!<" +
                            " Welcome to your first day on the job.",

                            "Before I can let you work on the real jobs, " +
                            "my clients have requested that I put you through a few tests.",

                            "Follow the road ahead ...<" +
                            "and stay within the yellow lines. ",

                            "You just gonna sit there? Giddy Up!<" +
                            " Tilt your device forward to get movin'. Time is money.",


                            "Turn your device to the right to turn.",
 #region ChukEdit
                            "Stay within the lines. Driving like that will cost you!",
                            "Get that digger back on the road.",
                            "Watch it! Damages are comin out of your pocket.",
 #endregion
                            "Not bad, but even a blind squirrel "+
                            "finds a nut sometimes.",

                            "Looks like you've cooked your turkey.",


                            "Well done. "+
                            "The last operator was all hat and no cattle. "+
                            "You did a bang up job. "+
                            "You just earned yourself another day of work.",

                            "Welcome back.<"+
                            " Today we're gonna be as busy as a pig in a mud hole.",
#region ChukEdit
                            "Dig the dirt from right here<<" +
                            " and fill up this Dump Truck",
                            "Try locking out your tracks for this job , it will be a lot easier.",
                            "You think this dirt is gonna move itself? Use your joysticks .",
                            "What'd the dump truck do to you? Keep it up and you won't be around here much longer.",
                            "Do we need to take you back to the tutorial? Hitting the dump truck doesn't earn you any dough.",
                            "Make sure the bucket is over the dump truck next time.",
 
#endregion
                            "You're about as sharp as the corners on a potato. "+
                            "Do that one more time and you're outta here.",

                            "Nice work tumbleweed. "+
                            "But don't start grinnin' like a weasel in a hen house just yet. ",

                            "The next job aint for rodeo clowns, "+
                            "it requires a true professional.",

                            "Ok whippersnapper let's see if you can make "+
                            "this metal dance. |<" +
                            "Collect the dark matter.",

                            "To collect the dark matter, touch them with your bucket. |<<" +
                            "Don't go outside of the yellow lines!<",

                            "You missed one. Go back n' fetch it up!",

                            "Times Up! Next time drive it like you stole it!",

                            "I told you to collect ALL the dark matter!",

                            "Excellent work rookie! "+
                            "You might have what it takes to earn a "+
                            "steady paycheck 'round here.",

                            "Alright tenderfoot, this job is a horse "+
                            "of a different color.<<<" +
                            "{Scoop dirt from here and<< fill in this ditch.",

                            "You enjoy dropping dirt in random places? Keep it up and you'll be back in the playground with the youngsters.",

                            "Strike 2! One more and you'll be back on the bench.",

                            
                            "Now we're in high cotton! "+
                            "Keep up the good work.",

                            "Ok gopher this job is gonna be a bit of a reach.<"+
                            "< Collect all of the dark matter.<" +
                            " You're familiar with the format.",

                            "4 more to go.",
                            "3 more...",
                            "2 more...",
                            "Get the last one!",

                            "You made that digger look like a contortionist. "+
                            "We take a liking to that kind of flexibility "+
                            "round here.",

                            "The world needs ditch diggers too.<"+
                            " Haul dirt out of this area and <<<"+
                            "get it into this ditch.",

                            "Short and sweet now.<" + 
                            " We don't want to draw attention "+
                            "from the men in black!",

                            "Put some gas on that fire. "+
                            "Our clients expect unearthly speed.",

                            "You've got 99 problems, but a ditch aint one!",
                            "You've got 99 problems, but a ditch ain't one! <" +
                            "Smooth Operator, you're as surefooted as a race horse.<<" +
                            "{ Look forward to your next assignment. "+
                            "Until then, tighten your belt and sharpen" +
                            " your spurs short-stack.<",
#region ChukEdit
                            "DON'T<.<" +
                            ".. Play Rough with OUR EXCAVATOR....!",
                            "Not enough dirt collected in the bucket.<" +
                            " Try again...",

                            "Tap the camera button to get an outside view",
                            "Pinch to get the whole picture",
                            "Pull your fingers apart to take a closer look",
                            "Touch the screen with 1 finger and drag to rotate the cam",
                            "Tap the track lock button to keep this beast in one place",
                            "Tracks locked and loaded, the boot is planted",

                            "Tilt the device forward and go",
                            "Tilt the device towards you, to roll in reverse",
                            "Tilt to the right for a tight right turn",
                            "Tilt to the left to rotate left",
                            "Now try forward and tilt to the left for a sweeping turn",
                            "Tilt forward and right to veer right",

                            "To make her Swing left, move the joystick to the left",
                            "To swing right, move the joystick to the right",
                            "Push forward on the joystick to bring the Boom down",
                            "To push the stick out, move the joystick forward",
                            "Pull the joystick towards you to bring the Boom up",
                            "To bring the stick in, pull the joystick towards you",
                            "To bring the stick in, pull the joystick towards you",
                            "Pull the joystick towards you to bring the Boom up",
                            "To push the stick out, move the joystick forward",
                            "Push forward on the joystick to bring the Boom down",

                            "Open the the bucket by moving the joystick to the right",
                            "Move the joystick left to close the bucket",
                            "Now tap the track unlock button to move this beast around",

                            "It looks like you are sleeping. Try Again!",
                            "Truck Already full...Put the dirt in right place",

                            // Calibration
                            "Hold the Device at a comfortable position, preferably at 45 degrees from ground, and click Done.",
                            "Now Try to Move the Green Dot exactly in the centre and press Done",
                            "Make sure the bucket is over the ditch next time.",
                            "Ditch Already full...Put the dirt in right place",
                            "Nice wrangle lead foot, now dig or dangle!",
                            "Drop the boom by pushing the joystick forwards",
                            "Move the stick towards you to get dirt in that bucket",
                            "Curl the bucket by moving the joystick to the left",
                            "Lift the boom by pulling the joystick towards you",
                            "Our clients must be taking a liking to ya. "+
                            "They've provided you with a challenge of their own."+
                            "<{ Sometimes the jobs get a little rough, "+
                            "so they want to make sure you are ready.",
                            "Flip the excavator back onto its tracks. Now Go!",
                            "The Clients have provided you with another challenge. <" +
                            "Use the excavator's hydraulics to climb on top of the shipping container",
                            "Now you must get the excavator on top of the dump. <" +
                            "Load both tacks on top of the dump truck. <<" +
                            "Now Go!",
                            "Hope you got plenty of tread on them tracks.<"+
                            " Drive in between the arrows ahead as fast as you can!",
                            "Saddle Up Ranger. Snatch up the meteorite. Hint: Don't look down! ",

                            "Line em up! Drive across the containers to get to the meteorite. <"+
                            "Hint: Get your ducks in a row before you start!",

                            "Dig in gopher. Put on your thinkin' cap. Shuffle the containers to get to the meteorite.<<" +
                            "{Hint: Don't let the tail wag the dog. Not all containers are moveable",
                            "\n\n\n\n\n\n\n\n\n\n\n\n\n\n<" +
                            "Answer: Mission not possible unless dig a tunnel from start-point under the container! And carry the excavator one by one:)"+
                            " Your body's half natural strength. The other half is determination.",

                            "Ramp Up Tenderfoot. <Drive up the ramps and across the containers to get the meteorite. <" +
                            "{Hint: Don't take a long walk off a short pier.",
                            "Leap in Grasshopper. This one's gonna be a bit of a cliffhanger. <"+
                            "Spring across the containers ahead to get to the meteorite.<<" +
                            "{Hint: This is gonna take a little container finaglin'",
                            "\n\n\n\n\n\n\n\n\n\n\n\n" +
							"Answer: Shuffle containers so that you have a plus shapped container arrangement on right side of containers area.<"+
    						"Park containter to side so that there are no collisions while fetching meteorites. Make a staircase with any 5 remaining containers"+
                            "Steps should progress from lowest to highest, lowest one in front closest in to container row, and highest one deepest into containers area.<"+
                            "Then carry the excavator one by one from top step to left hand corner three steps must be 12 stairs up to 3.3 m to top step, and then fetch the meteorite",
                            "Locked! Go find the portal key for this area, or buy it from the Shop",
                            "Not enough Scoop Credits.",
                            "Welcome to the Sandbox. <Keep your eyes peeled! You never know what you will find that may be useful...",
                            "Skin Locked...You need to collect all of the meteorites in the Sandbox.",
                            "Somebody light a match!",
                            "Hey, I'm in here!",
                            "Can you fetch me some fresh britches?",
                            "You can just knock next time!",
                            "Wait your turn!",
                            "It's in my raccoon wounds",
                            "Truck's Full",
#endregion
                        };
    /// <summary>
    /// Number of entries in messages, set in the constructor.
    /// </summary>
    public int messageCount;
    public GUIItemData BackButton;
    public GUIItemData windowData;
    public Rect rectScrollView;
    /// <summary>
    /// Scroll content rect. GetMessage resizes it whenever a message is recorded.
    /// </summary>
    public Rect viewRect;
    /// <summary>
    /// Template rect for the first history row. Later rows are offset from it.
    /// </summary>
    public Rect lableRect;
    public float yMargin;
    public GUISkin scrollBarSkin;
    /// <summary>
    /// Scroll position of the history view, kept between frames.
    /// </summary>
    Vector2 scrollPos;

    /// <summary>
    /// Indices into messages in the order they were requested. Repeats are kept, so a message shown
    /// twice appears twice in the history.
    /// </summary>
    List<int> previousMessages = new List<int>();

    /// <summary>
    /// Empties the history. viewRect keeps its old height until the next GetMessage call recomputes
    /// it.
    /// </summary>
    public void ClearQueue()
    {
        previousMessages.Clear();
    }

    /// <summary>
    /// Turns a raw table entry into plain text for the history. '|' becomes a newline.
    /// </summary>
    string FormatMessage(string str)
    {
        string message = str.Replace('|', '\n');
        // Pause and page markers only matter while typing, so they are removed for the static history.
        message = message.Replace("<", string.Empty).Replace("{", string.Empty);
        return message;
    }

    /// <summary>
    /// Draws each recorded message as a label inside the scroll view, with the newest at the top.
    /// </summary>
    void ShowLabel()
    {
        scrollPos = GUI.BeginScrollView(rectScrollView,scrollPos,viewRect,false,false);
        // index walks the history backwards while i counts rows from the top. For example, history
        // [3, 7, 12] draws message 12 in row 0, message 7 in row 1 and message 3 in row 2.
        for (int index = previousMessages.Count-1, i = 0; index >= 0; index--, i++)
        {
            Rect lRect = lableRect;
            // Row spacing matches the height formula in GetMessage: one label height plus yMargin
            // per row.
            lRect.y += i * (lableRect.height + yMargin);
            string str = FormatMessage(ChucksWindow.messages[previousMessages[index]]);
            GUI.Label(lRect, str);
        }
        GUI.EndScrollView();
    }

    /// <summary>
    /// The scrollbar skin is applied for the whole window and restored afterwards, so the caller's
    /// skin is unchanged.
    /// </summary>
    public void Show()
    {
        GUISkin previous = GUI.skin;
        GUI.skin = scrollBarSkin;
        windowData.Show();
        BackButton.Show();
        ShowLabel();
        GUI.skin = previous;
    }

    /// <summary>
    /// Returns the raw entry with its markup, for ChuksMessageScript to type out. It also records
    /// the index so the entry shows up in the history.
    /// </summary>
    public string GetMessage(int i)
    {
        // -1 means no message: it returns an empty string and records nothing. The typing code
        // then skips the sound and the text. Any other value must be a valid index into messages.
        if (i == -1)
        {
            return string.Empty;
        }
        previousMessages.Add(i);
        // A 10 px content width stays within the view, so only vertical scrolling takes place.
        viewRect.width = 10;
        // Content height is never shorter than the view. For example, with a 40 px label, a 10 px
        // margin and 5 entries: 4 × 50 + 40 + 10 = 250.
        viewRect.height = Mathf.Max(rectScrollView.height,((previousMessages.Count-1) * (lableRect.height + yMargin)) + lableRect.height + 10);
        return ChucksWindow.messages[i];
    }
}
