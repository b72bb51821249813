// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode. The host feeds it each frame: a finger
// (touches, and the mouse as Unity on Android emulates it from the first finger), held keys (Escape is Android's
// back key) and the characters they type.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        internal Vector2 m_Position;
        internal TouchPhase m_Phase;

        public Vector2 position { get { return m_Position; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    public enum KeyCode
    {
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323
    }

    public static class Input
    {
        internal static Touch[] s_Touches = new Touch[0];
        internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static string s_InputString = string.Empty;
        internal static Vector3 s_MousePosition;

        internal static void Reset()
        {
            s_Touches = new Touch[0];
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_InputString = string.Empty;
            s_MousePosition = Vector3.zero;
        }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        // button 0 is the first finger
        public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_Down.Contains(KeyCode.Mouse0 + button); }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        // the characters typed this frame
        public static string inputString { get { return s_InputString; } }
    }
}
