// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiDropDownList : CGui
{
    public CGuiDropDownList(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) { }
    public List<string> m_texts;
    public int m_selection;
    public string m_text;
    public int m_width;
    public int m_height;
    public int m_textListSize;
    public bool IsClicked() => default;
    public bool IsOver() => default;
    public Rect GetRect() => default;
}
