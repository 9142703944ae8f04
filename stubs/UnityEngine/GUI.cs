// Engine stand-in: Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent). Nothing is drawn:
// each OnGUI pass records the labels and buttons it shows, and a button named by EngineHost.ClickButton returns true once.
using System;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent(string text) { this.text = text ?? ""; }
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;

        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }

        // Nothing is laid out with real fonts: the text wraps at half the font size a character,
        // a line is 1.2 times the font size high.
        public float CalcHeight(GUIContent content, float width)
        {
            float font = fontSize > 0 ? fontSize : 13;
            string text = content == null ? "" : content.text ?? "";
            int perLine = Math.Max(1, (int)(width / (font * 0.5f)));
            int lines = 0;
            foreach (string line in text.Split('\n'))
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * font * 1.2f;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle[] customStyles = new GUIStyle[0];

        // The style of that name; one of that name with the defaults when the skin has none.
        public GUIStyle GetStyle(string styleName)
        {
            foreach (GUIStyle s in customStyles)
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return new GUIStyle { name = styleName };
        }
    }

    public static class GUI
    {
        static GUISkin defaultSkin;
        static GUISkin _skin;

        public static Color color = Color.white;
        public static int depth;

        public static GUISkin skin
        {
            get
            {
                if (_skin != null) return _skin;
                if (defaultSkin == null) defaultSkin = new GUISkin { name = "default" };
                return defaultSkin;
            }
            set { _skin = value; }
        }

        // Before each script's OnGUI, as Unity starts each with the default skin, colour and depth.
        internal static void BeginPass()
        {
            color = Color.white;
            depth = 0;
            _skin = null;
        }

        // What a control shows: its text, else its texture's name, else its tooltip, else its style's name.
        static string Shown(GUIContent content, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(content.text)) return content.text;
            if (content.image != null && !string.IsNullOrEmpty(content.image.name)) return content.image.name;
            if (!string.IsNullOrEmpty(content.tooltip)) return content.tooltip;
            return style != null ? style.name ?? "" : "";
        }

        static void ShowLabel(GUIContent content)
        {
            string text = Shown(content, null);
            if (!string.IsNullOrEmpty(text)) EngineHost.Record("label: " + text);
        }

        static bool ShowButton(GUIContent content, GUIStyle style)
        {
            string text = Shown(content, style);
            EngineHost.Record("button: " + text);
            return EngineHost.TakeClick(text) || EngineHost.TakeClick(content.text) || EngineHost.TakeClick(content.tooltip)
                || (content.image != null && EngineHost.TakeClick(content.image.name));
        }

        public static void Label(Rect position, string text) { ShowLabel(new GUIContent(text)); }
        public static void Label(Rect position, string text, GUIStyle style) { ShowLabel(new GUIContent(text)); }

        public static bool Button(Rect position, string text) { return ShowButton(new GUIContent(text), skin.GetStyle("button")); }
        public static bool Button(Rect position, string text, GUIStyle style) { return ShowButton(new GUIContent(text), style); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return ShowButton(content, style); }

        public static void DrawTexture(Rect position, Texture image) { }

        // Groups and scroll views: nothing is placed, so there is nothing to keep.
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }

        internal static void Reset()
        {
            BeginPass();
            defaultSkin = null;
        }
    }
}
