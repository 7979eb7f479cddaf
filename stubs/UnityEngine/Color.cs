// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b, float a) { }
        public Color(float r, float g, float b) { }
        public static Color white { get; }
        public static Color black { get; }
        public static Color red { get; }
        public static Color green { get; }
        public static Color blue { get; }
        public static Color cyan { get; }
        public static Color yellow { get; }
        public static Color gray { get; }
        public static Color magenta { get; }
        public static Color Lerp(Color a, Color b, float t) => default;
    }
}
