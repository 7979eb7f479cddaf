// Stand-in for UnityEngine.SpriteMeshType: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
    }
}
