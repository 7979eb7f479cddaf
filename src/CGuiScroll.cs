// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiScroll : CGui
{
    public int m_zoneHeight;
    public int2 m_size;
    public CGui GetScrollChild() => default;
    public void SetScrollValue(int value) { }
    public void SetVisible(bool visible) { }
    public bool IsVisible() => default;
    public Rect GetRect() => default;
}
