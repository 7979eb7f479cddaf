// Stand-in for UnityEngine.TextAnchor: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleCenter = 4,
    }
}
