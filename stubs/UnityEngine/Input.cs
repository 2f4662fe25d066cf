// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): Input, fed by the host between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Here the data are public, writable fields with constructors, so host code can build touches
    /// directly; Unity's Touch exposes them as properties filled in by the engine.
    /// </summary>
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
        public int tapCount;

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = Vector2.zero;
            this.deltaTime = 0f;
            this.phase = phase;
            this.tapCount = 1;
        }

        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase, int tapCount)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.deltaTime = 0f;
            this.phase = phase;
            this.tapCount = tapCount;
        }
    }

    public static class Input
    {
        private static Vector3 s_hostMousePosition;
        private static Vector3 s_mousePosition;
        private static List<KeyValuePair<KeyCode, bool>> s_hostEvents = new List<KeyValuePair<KeyCode, bool>>();
        private static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static Touch[] s_hostTouches = new Touch[0];
        private static Touch[] s_touches = new Touch[0];
        private static string s_hostInputString = "";
        private static string s_inputString = "";

        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        public static bool anyKey
        {
            get { return s_held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_down.Count > 0; }
        }

        public static string inputString
        {
            get { return s_inputString; }
        }

        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        // Host side: changes take effect at the start of the next Engine.Frame.

        public static void SetMousePosition(Vector3 position)
        {
            s_hostMousePosition = position;
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            s_hostEvents.Add(new KeyValuePair<KeyCode, bool>(KeyCode.Mouse0 + button, pressed));
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            s_hostEvents.Add(new KeyValuePair<KeyCode, bool>(key, pressed));
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_hostTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        /// <summary>
        /// The text becomes inputString on the next frame only; its '\n', '`' and '\b' also press
        /// Return, BackQuote and Backspace.
        /// </summary>
        public static void AddInputString(string text)
        {
            s_hostInputString += text;
            foreach (char c in text)
            {
                KeyCode key = c == '\n' ? KeyCode.Return : c == '`' ? KeyCode.BackQuote : c == '\b' ? KeyCode.Backspace : KeyCode.None;
                if (key != KeyCode.None)
                {
                    SetKey(key, true);
                    SetKey(key, false);
                }
            }
        }

        internal static void BeginFrame()
        {
            s_mousePosition = s_hostMousePosition;
            s_touches = s_hostTouches;
            s_inputString = s_hostInputString;
            s_hostInputString = "";
            s_down.Clear();
            s_up.Clear();
            List<KeyValuePair<KeyCode, bool>> later = new List<KeyValuePair<KeyCode, bool>>();
            HashSet<KeyCode> deferred = new HashSet<KeyCode>();
            foreach (KeyValuePair<KeyCode, bool> e in s_hostEvents)
            {
                KeyCode key = e.Key;
                if (deferred.Contains(key) || s_down.Contains(key) || s_up.Contains(key))
                {
                    // One transition per key and frame; the rest waits for the next frames.
                    deferred.Add(key);
                    later.Add(e);
                    continue;
                }
                if (e.Value && !s_held.Contains(key))
                {
                    s_held.Add(key);
                    s_down.Add(key);
                }
                else if (!e.Value && s_held.Contains(key))
                {
                    s_held.Remove(key);
                    s_up.Add(key);
                }
            }
            s_hostEvents = later;
        }

        internal static void Reset()
        {
            s_hostMousePosition = Vector3.zero;
            s_mousePosition = Vector3.zero;
            s_hostEvents.Clear();
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_hostTouches = new Touch[0];
            s_touches = new Touch[0];
            s_hostInputString = "";
            s_inputString = "";
        }
    }

    /// <summary>
    /// Unity's KeyCode continues past Mouse6 with joystick button values; this enum stops at
    /// Mouse6, so those keys can't be named or fed in through SetKey.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Delete = 127,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        F13 = 294,
        F14 = 295,
        F15 = 296,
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
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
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
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        RightApple = 309,
        LeftCommand = 310,
        LeftApple = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }
}
