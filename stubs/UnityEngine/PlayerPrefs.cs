// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue) => default;
        public static void SetInt(string key, int value) { }
    }
}
