// Stand-in for Unity's UnityEngine.InputLegacyModule: Input and KeyCode. Keys and clicks come from the host
// (StandIn.Host) and count for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys and clicks the host queues read as pressed for the one frame after BeginFrame.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Mouse0 = 323,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static Vector3? s_PendingMouse;
        internal static string[] s_JoystickNames;

        /// <summary>
        /// Moves only with a queued click, unlike Unity, where it tracks the pointer.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Down.Contains(KeyCode.Mouse0 + button);
        }

        public static string[] GetJoystickNames()
        {
            return (string[])s_JoystickNames.Clone();
        }

        internal static void Queue(KeyCode key)
        {
            s_Pending.Add(key);
        }

        internal static void QueueMouse(int button, Vector2 position)
        {
            s_Pending.Add(KeyCode.Mouse0 + button);
            s_PendingMouse = position;
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pending);
            s_Pending.Clear();
            if (s_PendingMouse.HasValue)
            {
                mousePosition = s_PendingMouse.Value;
                s_PendingMouse = null;
            }
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Down.Clear();
            s_PendingMouse = null;
            mousePosition = Vector3.zero;
            s_JoystickNames = new string[0];
        }
    }
}
