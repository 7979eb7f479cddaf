// Stand-in for UnityEngine.CursorMode: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
    }
}
