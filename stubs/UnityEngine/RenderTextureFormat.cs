// Stand-in for UnityEngine.RenderTextureFormat: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }
}
