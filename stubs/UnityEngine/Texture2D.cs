// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
        public void SetPixel(int x, int y, Color color) { }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors) { }
        public void Apply() { }
        public byte[] EncodeToPNG() => default;
    }
}
