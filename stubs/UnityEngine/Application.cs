// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Application
    {
        public static bool isEditor { get; }
        public static string dataPath { get; }
        public static string streamingAssetsPath { get; }
        public static SystemLanguage systemLanguage { get; }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static void Quit() { }
        public static void OpenURL(string url) { }
    }
}
