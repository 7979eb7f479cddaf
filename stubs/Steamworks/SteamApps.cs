// Stand-in for Steamworks.NET's SteamApps: the store client is absent. Once a test has set
// SteamManager.Initialized, it answers as a client running the game in English on the default branch.
namespace Steamworks
{
    public static class SteamApps
    {
        /// <summary>"english" when initialised; null without a client.</summary>
        public static string GetCurrentGameLanguage()
        {
            return SteamManager.Initialized ? "english" : null;
        }

        /// <summary>No beta branch: false and an empty name.</summary>
        public static bool GetCurrentBetaName(out string pchName, int cchNameBufferSize)
        {
            pchName = string.Empty;
            return false;
        }

        /// <summary>No store build: 0.</summary>
        public static int GetAppBuildId()
        {
            return 0;
        }
    }
}
