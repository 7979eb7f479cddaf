// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
        public Rect(Vector2 position, Vector2 size) { }
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public float xMax { get; set; }
        public float yMax { get; set; }
        public Vector2 center { get; set; }
        public Vector2 size { get; set; }
        public bool Contains(Vector2 point) => default;
        public bool Overlaps(Rect other) => default;
        public static bool operator !=(Rect lhs, Rect rhs) => default;
        public static bool operator ==(Rect lhs, Rect rhs) => default;
    }
}
