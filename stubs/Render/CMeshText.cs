// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CMeshText
{
    public void DrawGui(string text, Vector2 guiPos, float size, EAnchor anchor, Color color = default(Color), FontStyle style = FontStyle.Normal, TextAlignment align = TextAlignment.Left, bool clear = true) { }
    public void Draw(string text, Vector2 pos, float size, EAnchor anchor, Color color) { }
    public string WordWrapGuiText(float width, out float height, string text, float size, EAnchor anchor, FontStyle style, TextAlignment align) { throw new System.NotImplementedException(); }
}
