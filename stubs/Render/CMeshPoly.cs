// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CMeshPoly
{
    public void DrawTextureRepeated(Vector2 pos, int2 size, bool isOdd) { }
    public void DrawSurfaceParts(Vector2 pos, int shape, int corner, bool isBg, bool b1, bool b2) { }
    public void DrawTextureQuad(Vector2[] points, Color color, bool b) { }
}
