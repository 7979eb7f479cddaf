// Stand-in for UnityEngine.TextAlignment: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
