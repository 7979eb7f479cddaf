// Stand-in for UnityEngine.Cursor: keeps the lock state and the cursor image set; shows nothing.
namespace UnityEngine
{
    public class Cursor
    {
        internal static Texture2D s_texture;
        internal static Vector2 s_hotspot;

        public static CursorLockMode lockState { get; set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            s_texture = texture;
            s_hotspot = hotspot;
        }

        internal static void Reset()
        {
            lockState = CursorLockMode.None;
            s_texture = null;
            s_hotspot = Vector2.zero;
        }
    }
}
