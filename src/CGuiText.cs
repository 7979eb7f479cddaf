// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiText : CGui
{
    public CGuiText(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot, string text, int textSize, GColors.Enum color) { }
    public StringFast m_str;
    public int m_x;
    public int m_y;
    public int m_textSize;
    public GColors.Enum m_textColor;
    public TextAlignment m_textAlign;
    public bool m_shadow;
    public void Init(SScreen screen, CGui parent) { }
    public void SetText(string text) { }
    public void SetVisible(bool visible) { }
    public bool IsVisible() => default;
    public Vector2 GetCenter() => default;
}
