// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle() { }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }
}
