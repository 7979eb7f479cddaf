// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; }
}
