// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; }
        public float aspect { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; }
        public Vector3 ScreenToWorldPoint(Vector3 position) => default;
    }
}
