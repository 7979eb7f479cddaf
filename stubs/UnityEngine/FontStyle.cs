// Stand-in for UnityEngine.FontStyle: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
    }
}
