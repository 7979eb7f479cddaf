// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SScreen
{
    public CGui m_guiRoot;
    public static void InitScreens() { }
    public static void OnUpdateAll() { }
    public static void ReactivateAll() { }
    public void Activate(bool b = true) { }
    public void Deactivate(bool b = false) { }
    public bool IsActive(bool update = false) => default;
    public bool IsInputLocked() => default;
    public Color GetColorAlphaModified(Color color, float alpha = 1) => default;
    protected virtual void OnInit() { }
    protected virtual void OnActivate() { }
    protected virtual void OnDeactivate() { }
    protected virtual void OnUpdate() { }
    protected virtual void OnPostUpdate() { }
}
