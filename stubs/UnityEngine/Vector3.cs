// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public Vector3(float x, float y, float z) { }
        public Vector3(float x, float y) { }
    }
}
