// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiButton : CGui
{
    public CGuiButton(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot = EAnchor.Center) { }
    public int m_x;
    public int m_y;
    public int m_width;
    public int m_height;
    public int m_textSize;
    public bool m_isCentered;
    public bool m_hasBackground;
    public bool m_isHighligted;
    public bool IsClicked() => default;
    public bool IsOver() => default;
    public Rect GetRect() => default;
    public void SetText(string text, bool b) { }
    public void SetTextOffset(int2 offset) { }
    public void SetTextSize(int size) { }
    public void SetLocked(bool locked) { }
    public void SetVisible(bool visible) { }
}
