// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiBitmap : CGui
{
    public CGuiBitmap(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot = EAnchor.Center) { }
    public int m_x;
    public int m_y;
    public Sprite m_sprite;
    public CTile m_tile;
    public Color m_color;
    public float m_angle;
    public float m_scale;
    public bool m_inverseX;
    public void SetVisible(bool visible) { }
    public bool IsVisible() => default;
    public void SetColor(Color color) { }
}
