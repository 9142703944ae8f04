// Engine stand-in: Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent). Nothing is drawn:
// each OnGUI pass records the labels and buttons it shows, and a button named by EngineHost.ClickButton returns true once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    public enum ImagePosition
    {
        ImageLeft = 0,
        ImageAbove = 1,
        ImageOnly = 2,
        TextOnly = 3
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left; this.right = right; this.top = top; this.bottom = bottom;
        }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }

        public Rect Add(Rect rect) { return new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical); }
        public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical); }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
        public Texture2D[] scaledBackgrounds;
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public GUIStyleState onFocused = new GUIStyleState();
        public RectOffset border = new RectOffset();
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public TextClipping clipping;
        public ImagePosition imagePosition;
        public Vector2 contentOffset;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth = true;
        public bool stretchHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
            onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
            border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
            richText = other.richText; clipping = other.clipping; imagePosition = other.imagePosition; contentOffset = other.contentOffset;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
        }

        static GUIStyleState Copy(GUIStyleState s)
        {
            return new GUIStyleState { background = s.background, textColor = s.textColor, scaledBackgrounds = s.scaledBackgrounds };
        }

        static RectOffset Copy(RectOffset r)
        {
            return new RectOffset(r.left, r.right, r.top, r.bottom);
        }

        public static GUIStyle none { get { return new GUIStyle(); } }

        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }

        // Nothing is laid out with real fonts: a character is half the font size wide, a line 1.2 times it high.
        float FontPx { get { return fontSize > 0 ? fontSize : 13; } }

        public float lineHeight { get { return FontPx * 1.2f; } }

        public Vector2 CalcSize(GUIContent content)
        {
            string text = content == null ? "" : content.text ?? "";
            float width = 0f;
            string[] lines = text.Split('\n');
            foreach (string line in lines) width = Math.Max(width, line.Length * FontPx * 0.5f);
            return new Vector2(width + padding.horizontal, lines.Length * lineHeight + padding.vertical);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            string text = content == null ? "" : content.text ?? "";
            float inner = Math.Max(1f, width - padding.horizontal);
            int perLine = Math.Max(1, (int)(inner / (FontPx * 0.5f)));
            int lines = 0;
            foreach (string line in text.Split('\n'))
                lines += wordWrap ? Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
            return lines * lineHeight + padding.vertical;
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            minWidth = maxWidth = CalcSize(content).x;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle label = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle textArea = new GUIStyle { name = "textarea" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle window = new GUIStyle { name = "window" };
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
        public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
        public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
        public GUIStyle horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" };
        public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
        public GUIStyle scrollView = new GUIStyle { name = "scrollview" };
        public Font font;
        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            return s ?? new GUIStyle { name = styleName };
        }

        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle s in Builtin())
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            if (customStyles != null)
                foreach (GUIStyle s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        IEnumerable<GUIStyle> Builtin()
        {
            return new[] { box, button, label, textField, textArea, toggle, window, horizontalSlider, horizontalSliderThumb,
                verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView };
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public static class GUI
    {
        static GUISkin defaultSkin;
        static GUISkin _skin;

        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;
        public static bool enabled = true;
        public static bool changed;
        public static int depth;
        public static string tooltip = "";

        public static GUISkin skin
        {
            get
            {
                if (_skin != null) return _skin;
                if (defaultSkin == null) { defaultSkin = ScriptableObject.CreateInstance<GUISkin>(); defaultSkin.name = "default"; }
                return defaultSkin;
            }
            set { _skin = value; }
        }

        // Called by EngineHost before each OnGUI pass (Unity resets these per pass as well).
        internal static void BeginPass()
        {
            color = Color.white;
            backgroundColor = Color.white;
            contentColor = Color.white;
            enabled = true;
            changed = false;
            depth = 0;
            _skin = null;
        }

        internal static void ResetState()
        {
            BeginPass();
            defaultSkin = null;
            GUILayout.Reset();
        }

        static GUIContent Content(string text) { return new GUIContent(text); }
        static GUIContent Content(Texture image) { return new GUIContent(image); }

        // What a control shows: its text, else its texture's name, else its tooltip, else its style's name.
        static string Shown(GUIContent content, GUIStyle style)
        {
            if (content != null)
            {
                if (!string.IsNullOrEmpty(content.text)) return content.text;
                if (content.image != null && !string.IsNullOrEmpty(content.image.name)) return content.image.name;
                if (!string.IsNullOrEmpty(content.tooltip)) return content.tooltip;
            }
            return style != null ? style.name ?? "" : "";
        }

        internal static void ShowLabel(GUIContent content, GUIStyle style)
        {
            string text = Shown(content, null);
            if (!string.IsNullOrEmpty(text)) EngineHost.Record("label: " + text);
        }

        internal static bool ShowButton(GUIContent content, GUIStyle style)
        {
            string text = Shown(content, style);
            EngineHost.Record("button: " + text);
            if (!enabled) return false;
            if (EngineHost.TakeClick(text)) return true;
            if (content != null && (EngineHost.TakeClick(content.text) || EngineHost.TakeClick(content.tooltip)
                || (content.image != null && EngineHost.TakeClick(content.image.name))))
                return true;
            return false;
        }

        // Label and Box

        public static void Label(Rect position, string text) { ShowLabel(Content(text), skin.label); }
        public static void Label(Rect position, Texture image) { ShowLabel(Content(image), skin.label); }
        public static void Label(Rect position, GUIContent content) { ShowLabel(content, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { ShowLabel(Content(text), style); }
        public static void Label(Rect position, Texture image, GUIStyle style) { ShowLabel(Content(image), style); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { ShowLabel(content, style); }

        public static void Box(Rect position, string text) { ShowLabel(Content(text), skin.box); }
        public static void Box(Rect position, Texture image) { ShowLabel(Content(image), skin.box); }
        public static void Box(Rect position, GUIContent content) { ShowLabel(content, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { ShowLabel(Content(text), style); }
        public static void Box(Rect position, Texture image, GUIStyle style) { ShowLabel(Content(image), style); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { ShowLabel(content, style); }

        // Buttons

        public static bool Button(Rect position, string text) { return ShowButton(Content(text), skin.button); }
        public static bool Button(Rect position, Texture image) { return ShowButton(Content(image), skin.button); }
        public static bool Button(Rect position, GUIContent content) { return ShowButton(content, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return ShowButton(Content(text), style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return ShowButton(Content(image), style); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return ShowButton(content, style); }

        public static bool RepeatButton(Rect position, string text) { return ShowButton(Content(text), skin.button); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return ShowButton(Content(text), style); }
        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return ShowButton(content, style); }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, Content(text), skin.toggle); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, Content(text), style); }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            if (ShowButton(content, style)) { changed = true; return !value; }
            return value;
        }

        // Text entry: shown as a label; the text is kept as it is.

        public static string TextField(Rect position, string text) { ShowLabel(Content(text), skin.textField); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { ShowLabel(Content(text), style); return text; }
        public static string TextField(Rect position, string text, int maxLength) { ShowLabel(Content(text), skin.textField); return text; }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { ShowLabel(Content(text), style); return text; }
        public static string PasswordField(Rect position, string password, char maskChar) { return password; }
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return password; }
        public static string TextArea(Rect position, string text) { ShowLabel(Content(text), skin.textArea); return text; }
        public static string TextArea(Rect position, string text, GUIStyle style) { ShowLabel(Content(text), style); return text; }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }

        // Textures

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }

        // Groups and scroll views (positions are not tracked: nothing is drawn).

        public static void BeginGroup(Rect position) { }
        public static void BeginGroup(Rect position, GUIStyle style) { }
        public static void BeginGroup(Rect position, string text) { ShowLabel(Content(text), skin.box); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { ShowLabel(Content(text), style); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { ShowLabel(content, style); }
        public static void EndGroup() { }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void EndScrollView(bool handleScrollWheel) { }

        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() { return ""; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUILayout
    {
        internal static void Reset() { }

        static GUIContent Content(string text) { return new GUIContent(text); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.ShowLabel(Content(text), GUI.skin.label); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.ShowLabel(new GUIContent(image), GUI.skin.label); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.ShowLabel(content, GUI.skin.label); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.ShowLabel(Content(text), style); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.ShowLabel(content, style); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.ShowLabel(Content(text), GUI.skin.box); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.ShowLabel(Content(text), style); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.ShowButton(Content(text), GUI.skin.button); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.ShowButton(new GUIContent(image), GUI.skin.button); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.ShowButton(content, GUI.skin.button); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.ShowButton(Content(text), style); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.ShowButton(new GUIContent(image), style); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.ShowButton(content, style); }

        public static string TextField(string text, params GUILayoutOption[] options) { GUI.ShowLabel(Content(text), GUI.skin.textField); return text; }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.ShowLabel(Content(text), style); return text; }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Used = 12
    }

    public class Event
    {
        static Event _current = new Event();

        public EventType type = EventType.Repaint;
        public Vector2 mousePosition;
        public KeyCode keyCode;
        public int button;
        public int clickCount;

        public static Event current
        {
            get { return _current; }
            set { _current = value ?? new Event(); }
        }

        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

        public void Use()
        {
            type = EventType.Used;
        }
    }
}
