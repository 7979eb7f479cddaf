// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CGuiItem : CGui
{
    public CGuiItem(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot = EAnchor.Center) { }
    public int m_x;
    public int m_size;
    public bool m_isBackVisible;
    public bool m_isHL;
    public bool m_isLocked;
    public CStack m_stack;
    public CGuiBitmap m_bmpItem;
    public CGuiBitmap m_bmpNb;
    public CGuiBitmap m_bmpAdditionnal;
    public CGuiBitmap m_bmpAdditionnal2;
    public CGuiText m_txtNb;
    public CGuiText m_txtAdditionnal;
    public Sprite m_backCustomSprite;
    public Sprite m_backHLCustomSprite;
    public string m_tooltipCustomName;
    public string m_tooltipCustomDesc;
    public bool IsClicked(bool b) => default;
    public void SetStack(CStack stack, bool item, bool txt, bool bmp = false) { }
    public void SetTxtAdditionnal(int value, int x, int y) { }
    public void SetShortcut(int slot) { }
    public void HideTooltip() { }
    public void SetXY(int x, int y) { }
    public void SetGuiPos(Vector2 guiPos) { }
    public Vector2 GetCenter() => default;
    public Rect GetRect() => default;
    public void SetVisible(bool visible) { }
    public void SetVisible(bool visible, float f) { }
    public bool IsVisible() => default;
}
