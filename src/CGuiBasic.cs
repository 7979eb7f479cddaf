// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiBasic : CGui
{
    public CGuiBasic(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) { }
    public int m_x;
    public int m_y;
    public Vector2 GetCenter() => default;
    public Rect GetRect() => default;
    public void SetVisible(bool visible) { }
}
