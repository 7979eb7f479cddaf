// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CMeshQuad
{
    public void DrawGui(Rect rect, Texture texture) { }
    public void Draw(Vector2 pos, Vector2 size, Texture texture) { }
}
