// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName() => default;
    }
}
