/*
 * Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIContent, GUISkin, GUIStyle). It
 * draws nothing: it records the labels drawn in a frame, and a button or toggle answers once
 * when the host has tapped its label (Host.TapGui).
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public string tooltip;
        public GUIContent(string text, string tooltip = "") { this.text = text; this.tooltip = tooltip; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public float fixedWidth, fixedHeight;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
        public GUIStyle horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public static class GUILayout
    {
        internal static string s_Tapped;
        internal static List<string> s_Labels = new List<string>(), s_LastLabels = new List<string>();

        internal static void BeginFrame() => s_Labels = new List<string>();
        internal static void EndFrame()
        {
            s_LastLabels = s_Labels;
            s_Tapped = null;
        }

        static bool Tapped(string text)
        {
            s_Labels.Add(text);
            if (s_Tapped != text) return false;
            s_Tapped = null;
            return true;
        }

        /// <summary>
        /// A button answers true only in the OnGUI after Host.TapGui named its exact text. Only the
        /// first control drawn with that text answers, since the tap is then cleared. Unity answers
        /// a real click.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) => Tapped(text);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => Tapped(content.text);
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => Tapped(content.text) ? !value : value;
        public static void Label(string text, params GUILayoutOption[] options) => s_Labels.Add(text);

        /// <summary>
        /// Calls the window function at once and returns screenRect unchanged. Unity draws windows
        /// after the rest of the GUI and returns the rectangle they end up at.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            s_Labels.Add(text);
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }
}
