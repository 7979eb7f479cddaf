// Stand-in for UnityEngine.Cursor: keeps the lock state; shows nothing.
namespace UnityEngine
{
    public class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }

        internal static void Reset()
        {
            lockState = CursorLockMode.None;
        }
    }
}
