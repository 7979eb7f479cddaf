// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiInput : CGui
{
    public string m_text;
    public void SetVisible(bool visible) { }
    public bool IsVisible() => default;
    public bool IsInputEnter() => default;
}
