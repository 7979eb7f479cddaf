// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Time
    {
        public static float time { get; }
        public static float deltaTime { get; }
        public static float realtimeSinceStartup { get; }
        public static int frameCount { get; }
        public static float timeScale { get; set; }
    }
}
