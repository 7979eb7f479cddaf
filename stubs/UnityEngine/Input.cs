// Stand-in for UnityEngine.Input: answers from the key and mouse state that the player or a test puts in.
//
// Test hooks (stand-in only):
//   Input.SetKey(KeyCode key, bool down)         holds or releases a key (Mouse0/Mouse1 are buttons 0/1)
//   Input.SetMouseButton(int button, bool down)  holds or releases a mouse button
//   Input.mousePosition (settable)               mouse position in screen pixels
//   Input.inputString (settable)                 text typed during the next frame (cleared after it)
//   Input.SetAxis(string axisName, float value)  an axis value for the next frame, e.g. "Mouse ScrollWheel"
// GetKeyDown/GetMouseButtonDown (and Up) are true during the one frame where the state changed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_heldNow = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                s_held.Add(key);
            else
                s_held.Remove(key);
        }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        public static bool GetKey(KeyCode key) { return s_heldNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName)
        {
            float v;
            return s_axes.TryGetValue(axisName, out v) ? v : 0;
        }
        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = string.Empty;

        // Start of a frame: the state put in since the last frame becomes this frame's state and edges.
        internal static void NextFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyCode k in s_held)
                if (!s_heldNow.Contains(k))
                    s_down.Add(k);
            foreach (KeyCode k in s_heldNow)
                if (!s_held.Contains(k))
                    s_up.Add(k);
            s_heldNow = new HashSet<KeyCode>(s_held);
        }

        // End of a frame: typed text and axis moves were for that frame only.
        internal static void EndFrame()
        {
            inputString = string.Empty;
            s_axes.Clear();
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_heldNow.Clear();
            s_down.Clear();
            s_up.Clear();
            s_axes.Clear();
            mousePosition = Vector3.zero;
            inputString = string.Empty;
        }
    }
}
