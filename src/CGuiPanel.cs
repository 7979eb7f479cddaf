// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiPanel : CGui
{
    public string m_title;
    public int m_height;
    public bool m_isHL;
    public void SetTitle(string title) { }
    public void SetVisible(bool visible) { }
    public Vector2 GetCenter() => default;
    public Rect GetRect() => default;
}
