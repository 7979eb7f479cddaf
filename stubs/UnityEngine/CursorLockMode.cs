// Stand-in for UnityEngine.CursorLockMode: the values the game uses, with Unity's numbers.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Confined = 2,
    }
}
