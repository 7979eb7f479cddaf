// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public struct Color32
    {
        public byte a;
        public Color32(byte r, byte g, byte b, byte a) { }
        public static implicit operator Color32(Color c) => default;
        public static implicit operator Color(Color32 c) => default;
    }
}
