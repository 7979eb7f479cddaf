// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Material source) { }
        public Texture mainTexture { get; set; }
    }
}
