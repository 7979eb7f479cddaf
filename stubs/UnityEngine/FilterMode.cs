// Stand-in for UnityEngine.FilterMode: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
    }
}
