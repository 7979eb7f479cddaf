// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Screen
    {
        public static int width { get; }
        public static int height { get; }
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get; }
        public static Resolution[] resolutions { get; }
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }
}
