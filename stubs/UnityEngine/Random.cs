// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Random
    {
        public static float Range(float min, float max) => default;
        public static int Range(int min, int max) => default;
        public static float value { get; }
        public static Vector2 insideUnitCircle { get; }
    }
}
