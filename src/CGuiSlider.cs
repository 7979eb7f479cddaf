// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiSlider : CGui
{
    public CGuiSlider(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) { }
    public int m_width;
    public int m_height;
    public void SetValue(float value) { }
    public float GetValue() => default;
    public bool IsPressed() => default;
}
