using UnityEngine;
using Steamworks;

/// <summary>
/// Store stats (achievements progress). Does nothing while the store client is absent.
/// </summary>
public class SDataSteam : SSingleton<SDataSteam>
{
    protected override void OnInit()
    {
        if (SteamManager.Initialized)
            SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// Sets the stat and stores it; with onlyIfHigher, a value not above the current one is
    /// ignored (records such as the tallest tower).
    /// </summary>
    public static void SetStat(string name, int value, bool onlyIfHigher = false)
    {
        if (!SteamManager.Initialized)
            return;
        int current;
        if (onlyIfHigher && SteamUserStats.GetStat(name, out current) && current >= value)
            return;
        SteamUserStats.SetStat(name, value);
        SteamUserStats.StoreStats();
    }
}
