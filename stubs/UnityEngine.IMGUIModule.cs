// Stand-in for Unity's UnityEngine.IMGUIModule: GUILayout. Nothing is drawn on screen; each call
// is recorded, in order, for the frame's OnGUI pass ("Label:text", "Button:text",
// "Toggle:text=True", "Space:20", "BeginHorizontal", ...), and a Button or Toggle answers a click
// the host queued for its label.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class GUILayout
    {
        // What the current OnGUI pass has drawn so far.
        private static readonly List<string> s_Current = new List<string>();
        // Clicks queued by the host, by label, oldest first.
        private static readonly List<string> s_Clicks = new List<string>();
        // How many of the queued clicks were there when this pass began; only those may be
        // answered, and those left unanswered are dropped at the end of the pass.
        private static int s_ClicksThisPass;

        /// <summary>What the last finished OnGUI pass drew, in call order.</summary>
        internal static List<string> Drawn { get; private set; } = new List<string>();

        public static void BeginHorizontal()
        {
            s_Current.Add("BeginHorizontal");
        }

        public static void EndHorizontal()
        {
            s_Current.Add("EndHorizontal");
        }

        public static void BeginVertical()
        {
            s_Current.Add("BeginVertical");
        }

        public static void EndVertical()
        {
            s_Current.Add("EndVertical");
        }

        public static void Label(string text)
        {
            s_Current.Add("Label:" + text);
        }

        public static void Space(float pixels)
        {
            s_Current.Add("Space:" + pixels.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>True when a click queued for this label is answered by this button.</summary>
        public static bool Button(string text)
        {
            s_Current.Add("Button:" + text);
            return TakeClick(text);
        }

        /// <summary>Returns the flipped value when a click queued for this label is answered.</summary>
        public static bool Toggle(bool value, string text)
        {
            if (TakeClick(text))
            {
                value = !value;
            }
            s_Current.Add("Toggle:" + text + "=" + value);
            return value;
        }

        private static bool TakeClick(string label)
        {
            // Outside a host pass (a test calling OnGUI itself) every queued click is available.
            int limit = s_InPass ? s_ClicksThisPass : s_Clicks.Count;
            for (int i = 0; i < limit && i < s_Clicks.Count; i++)
            {
                if (s_Clicks[i] == label)
                {
                    s_Clicks.RemoveAt(i);
                    if (s_InPass)
                    {
                        s_ClicksThisPass--;
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool s_InPass;

        /// <summary>Starts the frame's OnGUI pass.</summary>
        internal static void BeginGUI()
        {
            s_Current.Clear();
            s_ClicksThisPass = s_Clicks.Count;
            s_InPass = true;
        }

        /// <summary>Ends the frame's OnGUI pass: Drawn becomes what it drew.</summary>
        internal static void EndGUI()
        {
            Drawn = new List<string>(s_Current);
            // A click that no control of this pass answered is lost, as a real click would be.
            s_Clicks.RemoveRange(0, System.Math.Min(s_ClicksThisPass, s_Clicks.Count));
            s_ClicksThisPass = 0;
            s_InPass = false;
        }

        /// <summary>Queues a click for the next Button or Toggle drawn with this label.</summary>
        internal static void QueueClick(string label)
        {
            s_Clicks.Add(label);
        }

        internal static void ResetAll()
        {
            s_Current.Clear();
            s_Clicks.Clear();
            s_ClicksThisPass = 0;
            s_InPass = false;
            Drawn = new List<string>();
        }
    }
}
