// A plain stand-in for the Unity engine's input: the host (example or test) feeds keys, axes and
// the mouse; keys and the mouse's axes last one frame, "Horizontal"/"Vertical" are held.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Tab, E, Mouse0 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetButtonDown(string button) => button == "Jump" && down.Contains(KeyCode.Space);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float value) ? value : 0;
        public static float GetAxisRaw(string axis) => GetAxis(axis);

        // The host's side.
        public static void Press(KeyCode key) => down.Add(key);
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        internal static void EndFrame()
        {
            down.Clear();
            axes.Remove("Mouse X");
            axes.Remove("Mouse Y");
            axes.Remove("Mouse ScrollWheel");
        }

        internal static void Reset()
        {
            down.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
