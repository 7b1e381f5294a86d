// Stand-in for the Unity engine, written for this project: Input, the mouse, touch and key state
// of the current frame. The host feeds it through Engine.Tap / PointerDown / PointerMove /
// PointerUp / Key, one queued step per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_mousePosition;
        private static bool s_held, s_down, s_up;
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> s_touches = new List<Touch>();

        public static IMECompositionMode imeCompositionMode { get; set; }

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        /// <summary>
        /// Only the left button (0) is tracked here, so buttons 1 and 2 always read false, unlike
        /// Unity, which reports them.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

        /// <summary>
        /// Press clears the list before adding its one touch, so touchCount is never above one
        /// here, unlike Unity, which reports every finger on the screen.
        /// </summary>
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        internal static void BeginFrame()
        {
            s_down = s_up = false;
            s_keysDown.Clear();
            for (int i = s_touches.Count - 1; i >= 0; i--)
            {
                Touch t = s_touches[i];
                if (t.phase == TouchPhase.Ended) { s_touches.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                s_touches[i] = t;
            }
        }

        internal static void Press(Vector3 position)
        {
            s_mousePosition = position;
            s_held = s_down = true;
            s_touches.Clear();
            s_touches.Add(new Touch { position = position, phase = TouchPhase.Began });
        }

        internal static void Move(Vector3 position)
        {
            s_mousePosition = position;
            for (int i = 0; i < s_touches.Count; i++)
            {
                Touch t = s_touches[i];
                t.position = position;
                t.phase = TouchPhase.Moved;
                s_touches[i] = t;
            }
        }

        internal static void Release()
        {
            if (s_held) s_up = true;
            s_held = false;
            for (int i = 0; i < s_touches.Count; i++)
            {
                Touch t = s_touches[i];
                t.phase = TouchPhase.Ended;
                s_touches[i] = t;
            }
        }

        internal static void KeyDown(KeyCode key)
        {
            s_keysDown.Add(key);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum IMECompositionMode
    {
        Auto,
        On,
        Off
    }

    /// <summary>The keys that the host's "key" command may name.</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319
    }
}
