// Stand-in for Steamworks.NET's SteamUserStats (the store's user stats): only the members the
// game calls. The store client is absent; the values are kept in memory for this run.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static Dictionary<string, int> m_stats = new Dictionary<string, int>();

        public static bool RequestCurrentStats()
        {
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            return m_stats.TryGetValue(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData)
        {
            m_stats[pchName] = nData;
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
