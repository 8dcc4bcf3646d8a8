// Stand-in for Unity's Input: a state the host or a test sets; "down"/"up" last for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// None of the listed key codes, or any other key, is read from a keyboard here; Press and
    /// Release alone change them.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, JoystickButton0 = 330
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static List<Touch> touchList = new List<Touch>(), nextTouches;

        /// <summary>Set by the host or a test; Unity reads it from the device.</summary>
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// Only axes and held keys are cleared here; this frame's down and up sets remain, while
        /// Unity resets all buttons and axes for the frame.
        /// </summary>
        public static void ResetInputAxes() { axes.Clear(); held.Clear(); }

        /// <summary>Presses a key (or mouse button) for the next frame; it stays held until Release.</summary>
        public static void Press(KeyCode key) { nextDown.Add(key); }
        public static void Release(KeyCode key) { nextUp.Add(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>The touches the next frame sees.</summary>
        public static void SetTouches(params Touch[] list) { nextTouches = list.ToList(); }

        internal static void BeginFrame()
        {
            down = nextDown; up = nextUp;
            nextDown = new HashSet<KeyCode>(); nextUp = new HashSet<KeyCode>();
            foreach (KeyCode k in down) held.Add(k);
            // As in Unity, a key is no longer held in the frame it comes up.
            foreach (KeyCode k in up) held.Remove(k);
            if (nextTouches != null) { touchList = nextTouches; nextTouches = null; }
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); axes.Clear();
            touchList = new List<Touch>(); nextTouches = null;
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
        }
    }
}
