// Part of the stand-in for the Unity engine: mouse and key input, fed by the Host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only mouse button 0 and Escape exist here, unlike Unity; Host sets this state and EndFrame
    /// clears the one-frame flags.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static bool s_button;
        internal static bool s_down;
        internal static bool s_up;
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => s_mousePosition;
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetMouseButton(int button) => button == 0 && s_button;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;

        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;

        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);

        internal static void EndFrame()
        {
            s_down = false;
            s_up = false;
            s_keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_button = false;
            s_mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
