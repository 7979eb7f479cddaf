// Stand-in for UnityEngine.SystemLanguage: the languages the game tests for, with Unity's values.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
    }
}
