// Stand-in for UnityEngine.TextureFormat: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
    }
}
