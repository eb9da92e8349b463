// Stand-in for UnityEngine's Input: the host feeds axes, buttons, keys, mouse buttons and the mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        E = 101,
        Q = 113,
        W = 119,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static readonly HashSet<string> tapped = new HashSet<string>();

        public static Vector3 mousePosition { get; private set; }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis never set reads 0 here, while Unity throws ArgumentException for an axis not
            // defined in its input settings.
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            // Gives the same value as GetAxis here, while in Unity GetAxisRaw skips the smoothing
            // that GetAxis applies.
            return GetAxis(axisName);
        }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return held.Contains(Key(key)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(Key(key)); }
        public static bool GetMouseButton(int button) { return held.Contains(Mouse(button)); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(Mouse(button)); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(Mouse(button)); }

        static string Key(KeyCode key) { return "key:" + (int)key; }
        static string Mouse(int button) { return "mouse:" + button; }

        // Host side.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetButton(string buttonName, bool pressed) { Set(buttonName, pressed); }
        public static void SetKey(KeyCode key, bool pressed) { Set(Key(key), pressed); }
        public static void SetMouseButton(int button, bool pressed) { Set(Mouse(button), pressed); }
        public static void PressButton(string buttonName) { Tap(buttonName); }
        public static void PressKey(KeyCode key) { Tap(Key(key)); }
        public static void PressMouseButton(int button) { Tap(Mouse(button)); }

        static void Set(string name, bool pressed)
        {
            if (pressed && held.Add(name))
                down.Add(name);
            else if (!pressed && held.Remove(name))
                up.Add(name);
        }

        static void Tap(string name)
        {
            Set(name, true);
            tapped.Add(name);
        }

        public static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (string name in tapped)
                Set(name, false);
            tapped.Clear();
        }

        public static void Reset()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            tapped.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
