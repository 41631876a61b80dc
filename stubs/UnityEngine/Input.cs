// Stand-in for the game engine (not the engine itself): Input (set by the host), Touch, KeyCode, Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A = 97, C = 99, D = 100, V = 118,
        RightArrow = 275, LeftArrow = 276,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    // What the host set is seen from the next frame on; edges last exactly one frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
        static bool hostPress, press;
        static Vector2 hostPos, pos;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && prevKeys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && press;
        public static Vector3 mousePosition => pos;
        /// <summary>
        /// A press here is also one touch; Unity reports touches only from touch hardware.
        /// </summary>
        public static Touch[] touches => press ? new[] { new Touch { position = pos } } : new Touch[0];
        public static int touchCount => press ? 1 : 0;

        internal static void SetKey(KeyCode key, bool held) { if (held) hostKeys.Add(key); else hostKeys.Remove(key); }
        internal static void SetPress(bool held, Vector2 screenPos) { hostPress = held; hostPos = screenPos; }

        internal static void NextFrame()
        {
            prevKeys = keys;
            keys = new HashSet<KeyCode>(hostKeys);
            press = hostPress;
            pos = hostPos;
        }

        internal static void Clear()
        {
            hostKeys.Clear(); keys.Clear(); prevKeys.Clear();
            hostPress = press = false;
            hostPos = pos = Vector2.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the actual screen size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}
