// Stand-in for Steamworks.NET's SteamFriends: the store client is absent, so there is no user name
// (empty); once a test has set SteamManager.Initialized, the user is "Player".
namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return SteamManager.Initialized ? "Player" : string.Empty;
        }
    }
}
