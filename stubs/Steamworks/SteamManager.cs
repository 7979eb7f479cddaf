// Stand-in for Steamworks.NET's SteamManager script (global namespace): the store client is absent, so
// Initialized is false. Nothing in the game or the player sets it.
//
// Test hook (stand-in only): SteamManager.SetInitialized(bool) - a test's own call opens the store gate.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static bool s_initialized;

    public static bool Initialized { get { return s_initialized; } }

    /// <summary>For tests only: makes the stand-in answer as if the store client were running.</summary>
    public static void SetInitialized(bool initialized)
    {
        s_initialized = initialized;
    }
}
