// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CMeshQuadLit
{
    public void DrawTile(CTile tile, float frame, Vector2 pos, Color color, bool flipX, float angle, float scale, bool b) { }
    public void Draw(int sortingOrder, Vector2 pos, float scale, Sprite sprite, float alpha, float angle, bool b1, bool b2, float f) { }
}
