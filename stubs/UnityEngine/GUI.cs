// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUIStyle, GUISkin, GUIContent, FontStyle,
// GUILayoutOption, Event, EventType) and Gizmos. Nothing is drawn: each control returns the value it was given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    /// <summary>
    /// The GUI event being handled by OnGUI.
    /// </summary>
    public class Event
    {
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }

        public static Event current { get; set; }

        public void Use() { type = EventType.Used; }
    }

    public class GUIContent
    {
        public string text { get; set; }

        public GUIContent() { }

        public GUIContent(string text) { this.text = text; }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    /// <summary>
    /// How a control looks; kept as given (no renderer).
    /// </summary>
    [Serializable]
    public class GUIStyle
    {
        public bool richText { get; set; }

        /// <summary>
        /// Size of the content's text: about 0.6 em wide per character and 1.2 em high at the default 12 px size
        /// (rich-text tags are counted as text).
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            const int size = 12;
            string t = content != null && content.text != null ? content.text : string.Empty;
            return new Vector2(t.Length * size * 0.6f, size * 1.2f);
        }
    }

    /// <summary>
    /// The set of styles the GUI uses.
    /// </summary>
    public class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    /// <summary>
    /// A width/height hint for a layout control.
    /// </summary>
    public sealed class GUILayoutOption
    {
        internal readonly string m_kind;
        internal readonly float m_value;

        internal GUILayoutOption(string kind, float value) { m_kind = kind; m_value = value; }
    }

    /// <summary>
    /// Immediate-mode controls at given rectangles. No screen: buttons are never pressed, fields keep their value.
    /// </summary>
    public static class GUI
    {
        static GUISkin s_skin;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static GUISkin skin
        {
            get
            {
                if (s_skin == null)
                {
                    s_skin = ScriptableObject.CreateInstance<GUISkin>();
                    s_skin.rawName = "GameSkin";
                }
                return s_skin;
            }
            set { s_skin = value; }
        }

        internal static void ResetState()
        {
            s_skin = null;
            color = Color.white;
            backgroundColor = Color.white;
            matrix = Matrix4x4.identity;
            Event.current = null;
        }

        /// <summary>
        /// Calls OnGUI of the running scripts: a MouseDown/MouseUp pass when the mouse changed this frame, then Layout
        /// and Repaint.
        /// </summary>
        internal static void RunOnGUI(Func<List<MonoBehaviour>> behaviours)
        {
            List<MonoBehaviour> withGui = behaviours().FindAll(mb => Messages.Find(mb.GetType(), "OnGUI", 0) != null);
            if (withGui.Count == 0) return;
            List<EventType> passes = new List<EventType>();
            if (EngineHost.s_mouseDown[0]) passes.Add(EventType.MouseDown);
            if (EngineHost.s_mouseUp[0]) passes.Add(EventType.MouseUp);
            passes.Add(EventType.Layout);
            passes.Add(EventType.Repaint);
            Vector3 m = EngineHost.s_mousePosition;
            foreach (EventType pass in passes)
            {
                Event.current = new Event { type = pass, mousePosition = new Vector2(m.x, Screen.height - m.y) };
                foreach (MonoBehaviour mb in withGui)
                {
                    if (mb.m_running && !mb.m_destroyed) Messages.Call(mb, "OnGUI");
                }
            }
            Event.current = null;
        }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FocusControl(string name) { }
    }

    /// <summary>
    /// Controls placed by the automatic layout. No screen: buttons are never pressed, fields keep their value.
    /// </summary>
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    /// <summary>
    /// Rectangles of the automatic layout; without layout they are the unit rectangle.
    /// </summary>
    public static class GUILayoutUtility
    {
        internal static Rect s_lastRect = new Rect(0f, 0f, 1f, 1f);

        public static Rect GetLastRect() { return s_lastRect; }
    }

    /// <summary>
    /// Editor-view drawing: nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
