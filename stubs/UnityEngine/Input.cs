// Stand-in for the Unity engine: Input, set by the host frame by frame (mouse, the three mouse buttons, keys,
// the scroll wheel and typed text).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// KeyCode holds only these keys, where Unity's lists every key. GetKey or the button queries
    /// called with an unknown name return false here instead of throwing as Unity does.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Escape, A, D, E, J, Q, S, W, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
        F1, F2, F3, F4, UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        static readonly bool[] s_buttons = new bool[3];
        static readonly bool[] s_lastButtons = new bool[3];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static float s_scroll;

        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; private set; } = string.Empty;

        static readonly Dictionary<string, KeyCode> s_names = new Dictionary<string, KeyCode>
        {
            { "space", KeyCode.Space }, { "escape", KeyCode.Escape }, { "a", KeyCode.A }, { "d", KeyCode.D }, { "e", KeyCode.E },
            { "j", KeyCode.J }, { "q", KeyCode.Q }, { "s", KeyCode.S }, { "w", KeyCode.W }, { "1", KeyCode.Alpha1 },
            { "2", KeyCode.Alpha2 }, { "3", KeyCode.Alpha3 }, { "4", KeyCode.Alpha4 }, { "5", KeyCode.Alpha5 },
            { "6", KeyCode.Alpha6 }, { "f1", KeyCode.F1 }, { "f2", KeyCode.F2 }, { "f3", KeyCode.F3 }, { "f4", KeyCode.F4 },
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "right", KeyCode.RightArrow }, { "left", KeyCode.LeftArrow }
        };

        // A key by Unity's name ("f1", "j", "1") or by its KeyCode name ("F1", "Space").
        public static bool TryParseKey(string name, out KeyCode key)
        {
            if (s_names.TryGetValue(name, out key)) return true;
            foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
                if (k.ToString() == name) { key = k; return true; }
            return false;
        }

        static int Button(string name) { return name == "Fire1" ? 0 : name == "Fire2" ? 1 : name == "Fire3" ? 2 : -1; }

        public static bool GetButtonDown(string name) { int b = Button(name); return b >= 0 && s_buttons[b] && !s_lastButtons[b]; }
        public static bool GetButtonUp(string name) { int b = Button(name); return b >= 0 && !s_buttons[b] && s_lastButtons[b]; }

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }

        public static bool GetKey(string name)
        {
            KeyCode key;
            return TryParseKey(name, out key) && s_keys.Contains(key);
        }

        /// <summary>
        /// Every axis except the scroll wheel reads 0 here, unlike Unity, where axes such as
        /// Horizontal follow keys and the mouse as the input settings define.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? s_scroll : 0; }

        // The host's side: the state for the coming frame.
        public static void SetButton(int button, bool pressed) { s_buttons[button] = pressed; }
        public static void SetKey(KeyCode key, bool held) { if (held) s_keys.Add(key); else s_keys.Remove(key); }
        public static void Scroll(float delta) { s_scroll = delta; }
        public static void Type(string text) { inputString = text; }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) s_lastButtons[i] = s_buttons[i];
            s_scroll = 0;
            inputString = string.Empty;
        }

        internal static void Clear()
        {
            for (int i = 0; i < 3; i++) s_buttons[i] = s_lastButtons[i] = false;
            s_keys.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}
