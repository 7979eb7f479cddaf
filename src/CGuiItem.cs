using UnityEngine;

/// <summary>
/// Item slot: a square back with the item icon, its count and extra marks; shows the item's
/// tooltip while the mouse is over it.
/// </summary>
public class CGuiItem : CGui
{
    public int m_size = 64;
    public bool m_isBackVisible = true;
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

    CGuiText m_txtShortcut;
    bool m_hasTooltip = true;

    public CGuiItem(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot = EAnchor.Center) : base(screen, parent, anchor, x, y, pivot)
    {
        // Item icons are 128 wide sprites shown at half size.
        m_bmpItem = new CGuiBitmap(screen, this, EAnchor.Center, 0, 0) { m_width = 128, m_height = 128, m_scale = 0.5f };
        m_bmpItem.SetVisible(false);
        m_bmpNb = new CGuiBitmap(screen, this, EAnchor.LowerRight, 0, 0, EAnchor.LowerRight) { m_width = 36, m_height = 20, m_sprite = G.m_main.m_spriteItemNbBack };
        m_bmpNb.SetVisible(false);
        m_txtNb = new CGuiText(screen, this, EAnchor.LowerRight, -3, 2, EAnchor.LowerRight, string.Empty, 18, GColors.Enum.White);
        m_txtNb.SetVisible(false);
        m_bmpAdditionnal = new CGuiBitmap(screen, this, EAnchor.Center, 0, 0) { m_width = 64, m_height = 64 };
        m_bmpAdditionnal.SetVisible(false);
        m_txtAdditionnal = new CGuiText(screen, this, EAnchor.Center, 0, 0, EAnchor.Center, string.Empty, 24, GColors.Enum.White) { m_shadow = true };
        m_txtAdditionnal.SetVisible(false);
        m_txtShortcut = new CGuiText(screen, this, EAnchor.UpperLeft, 3, -2, EAnchor.UpperLeft, string.Empty, 16, GColors.Enum.BlueLight);
        m_txtShortcut.SetVisible(false);
    }

    /// <summary>
    /// onPress: the click happens when the mouse button goes down rather than up.
    /// </summary>
    public bool IsClicked(bool onPress)
    {
        return IsClickedOn(onPress ? Input.GetMouseButtonDown(0) : Input.GetMouseButtonUp(0));
    }

    /// <summary>
    /// Shows the stack: its icon if item, its count if txt, the count's back if bmp.
    /// </summary>
    public void SetStack(CStack stack, bool item, bool txt, bool bmp = false)
    {
        m_stack = stack;
        bool has = stack != null && stack.m_item != null;
        m_bmpItem.SetVisible(item && has);
        if (has)
            m_bmpItem.m_tile = stack.m_item.m_tileIcon;
        m_txtNb.SetVisible(txt && has);
        if (txt && has && m_txtNb.m_str.IsModified(stack.m_nb))
            m_txtNb.m_str.Set(stack.m_nb);
        m_bmpNb.SetVisible(bmp && has);
    }

    /// <summary>
    /// Extra number at (x, y) from the center: hidden below 0, blank at 0 (callers may set a text).
    /// </summary>
    public void SetTxtAdditionnal(int value, int x, int y)
    {
        m_txtAdditionnal.SetVisible(value >= 0);
        m_txtAdditionnal.SetText(value > 0 ? value.ToString() : string.Empty);
        m_txtAdditionnal.m_x = x;
        m_txtAdditionnal.m_y = y;
    }

    /// <summary>
    /// Shows the number key of a bar slot (slot 0 is key 1, slot 9 key 0); -1 hides it.
    /// </summary>
    public void SetShortcut(int slot)
    {
        m_txtShortcut.SetVisible(slot >= 0);
        m_txtShortcut.SetText(((slot + 1) % 10).ToString());
    }

    public void HideTooltip()
    {
        m_hasTooltip = false;
    }

    public void SetXY(int x, int y)
    {
        m_x = x;
        m_y = y;
    }

    /// <summary>
    /// fadeDuration: how long the slot takes to show or hide (drawn at once here).
    /// </summary>
    public void SetVisible(bool visible, float fadeDuration)
    {
        SetVisible(visible);
    }

    protected override Vector2 GetSize()
    {
        return new Vector2(m_size, m_size);
    }

    protected override bool IsLocked()
    {
        return m_isLocked;
    }

    protected override bool TakesMouse()
    {
        return true;
    }

    protected override void OnUpdate()
    {
        if (!m_hasTooltip || !IsOver())
            return;
        if (m_tooltipCustomName != null)
            SScreenTooltip.Inst.ShowTooltip(GetRect(), m_tooltipCustomName, m_tooltipCustomDesc);
        else if (m_stack != null && m_stack.m_item != null)
            SScreenTooltip.Inst.ShowTooltip(GetRect(), m_stack.m_item.Name, m_stack.m_item.Desc);
    }

    protected override void Draw()
    {
        if (!m_isBackVisible)
            return;
        Sprite back = m_isHL ? m_backHLCustomSprite : m_backCustomSprite;
        if (back == null)
            back = m_isHL ? G.m_main.m_spriteItemHL : G.m_main.m_spriteItem;
        DrawSprite(GetRect(), back, m_isLocked ? new Color(1, 1, 1, 0.5f) : Color.white);
    }
}
