// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing is drawn;
// GUILayout.Button returns true once for each click the host queued with GUI.PressButton(label).
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        /// <summary>
        /// Copies only normal.background, while Unity's copy constructor copies the whole style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
        }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        static readonly List<string> pendingClicks = new List<string>();

        public static GUISkin skin = new GUISkin();

        public static void Box(Rect position, string text, GUIStyle style) { }

        // Host side: the next GUILayout.Button with this label reports a click.
        public static void PressButton(string label)
        {
            pendingClicks.Add(label);
        }

        internal static bool TakeClick(string label)
        {
            return pendingClicks.Remove(label);
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return GUI.TakeClick(text);
        }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }
}
