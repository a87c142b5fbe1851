// Stand-in for the Unity engine: Input. The mouse position, mouse buttons and keys are set by the
// host loop from its input lines (click, drag, key); scripts read them here.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly bool[] mouseHeld = new bool[3];
        internal static readonly bool[] mouseDown = new bool[3];
        internal static readonly bool[] mouseUp = new bool[3];

        // The pointer in screen pixels (0,0 bottom left).
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < 3 && mouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < 3 && mouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < 3 && mouseUp[button];
        }

        // Forgets the edges (down/up) once their frame has run.
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseDown[i] = false;
                mouseUp[i] = false;
            }
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseHeld[i] = false;
            }
            mousePosition = Vector3.zero;
        }
    }

    // Keys; the scripts read A, D, S, W and the arrows, the host's `key` line may name any of these.
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }
}
