// Stand-in for UnityEngine.TextureWrapMode: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Clamp = 1,
    }
}
