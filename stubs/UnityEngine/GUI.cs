// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn: each control is recorded for the host
// (Runtime.Drawn). As in Unity, the first control drawn under the mouse when the left button goes down takes the
// press, and it is clicked in the frame the button is released inside it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each control keeps only its offset rect, text, style name, colour and selected flag.
    /// GUIStyle here has just a name, where Unity's also holds fonts, padding, margins and
    /// per-state looks.
    /// </summary>
    public class GUIStyle
    {
        public string name = string.Empty;
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public static class GUI
    {
        public static GUISkin skin;
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        static readonly Stack<Vector2> s_offsets = new Stack<Vector2>();
        static bool s_clickUsed;
        static DrawnControl s_pressed;

        internal static void BeginFrame()
        {
            color = Color.white;
            matrix = Matrix4x4.identity;
            s_offsets.Clear();
            s_clickUsed = false;
            if (Input.GetButtonDown("Fire1")) s_pressed = null;
        }

        static Vector2 Offset { get { return s_offsets.Count > 0 ? s_offsets.Peek() : Vector2.zero; } }

        static DrawnControl Record(string kind, Rect rect, string text, GUIStyle style, bool selected = false)
        {
            // GUI.matrix is applied neither to this rect nor to the mouse test in Clicked, unlike
            // Unity, where it transforms both drawing and input; only scroll-view offsets move the
            // rect.
            Rect r = new Rect(rect.x + Offset.x, rect.y + Offset.y, rect.width, rect.height);
            DrawnControl control = new DrawnControl { Kind = kind, Rect = r, Text = text ?? string.Empty, Style = style == null ? string.Empty : style.name, Selected = selected, Color = color };
            Runtime.Drawn.Add(control);
            return control;
        }

        static Vector2 Mouse { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

        static bool Clicked(DrawnControl control)
        {
            if (s_clickUsed || !control.Rect.Contains(Mouse)) return false;
            if (Input.GetButtonDown("Fire1"))
            {
                s_clickUsed = true;
                s_pressed = control;
                return false;
            }
            if (!Input.GetButtonUp("Fire1") || s_pressed == null || s_pressed.Kind != control.Kind || !Same(s_pressed.Rect, control.Rect)) return false;
            s_clickUsed = true;
            s_pressed = null;
            return true;
        }

        static bool Same(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }

        public static bool Button(Rect position, string text) { return Button(position, text, null); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(Record("Button", position, text, style)); }

        public static void Label(Rect position, string text) { Label(position, text, null); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }

        public static void Box(Rect position, string text) { Box(position, text, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, style); }

        public static void DrawTexture(Rect position, Texture2D image) { Record("Texture", position, image == null ? null : image.name, null); }

        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style)
        {
            return SelectionGrid(position, selected, texts, texts.Length, style, "Toolbar");
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            return SelectionGrid(position, selected, texts, xCount, style, "SelectionGrid");
        }

        static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style, string kind)
        {
            int rows = (texts.Length + xCount - 1) / xCount;
            float w = position.width / xCount, h = position.height / rows;
            int result = selected;
            for (int i = 0; i < texts.Length; i++)
            {
                Rect cell = new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h);
                if (Clicked(Record(kind, cell, texts[i], style, i == selected))) result = i;
            }
            return result;
        }

        // Typed text goes into the field under the mouse.
        public static string TextField(Rect position, string text, int maxLength)
        {
            DrawnControl control = Record("TextField", position, text, null);
            // Unity sends keystrokes to the field holding keyboard focus, taken by clicking it,
            // and lets backspace and the cursor keys edit the text. Here typed text is only
            // appended and then cut to maxLength.
            if (control.Rect.Contains(Mouse) && Input.inputString.Length > 0)
            {
                text += Input.inputString;
                if (text.Length > maxLength) text = text.Substring(0, maxLength);
                control.Text = text;
            }
            return text;
        }

        /// <summary>
        /// viewRect is ignored and the scroll position comes back unchanged, unlike Unity, which
        /// clips the contents, draws scrollbars and returns the position as the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Record("ScrollView", position, null, null);
            s_offsets.Push(Offset + new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView() { if (s_offsets.Count > 0) s_offsets.Pop(); }
    }

    public static class GUIUtility
    {
        // Turns what is drawn next about the pivot: GUI.matrix = T(pivot) * Rz(angle) * T(-pivot) * GUI.matrix.
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            float c = Mathf.Cos(angle * Mathf.Deg2Rad), s = Mathf.Sin(angle * Mathf.Deg2Rad);
            Matrix4x4 m = Matrix4x4.identity;
            m[0, 0] = c; m[0, 1] = -s; m[1, 0] = s; m[1, 1] = c;
            m[0, 3] = pivotPoint.x - c * pivotPoint.x + s * pivotPoint.y;
            m[1, 3] = pivotPoint.y - s * pivotPoint.x - c * pivotPoint.y;
            GUI.matrix = m * GUI.matrix;
        }
    }
}
