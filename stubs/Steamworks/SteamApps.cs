// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace Steamworks
{
    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() => default;
        public static bool GetCurrentBetaName(out string pchName, int cchNameBufferSize) { throw new System.NotImplementedException(); }
        public static int GetAppBuildId() => default;
    }
}
