/*
 * Draws a clickable label on an optional panel sprite. The label comes from SetText, which takes
 * it as given or localizes it, or from ApplyText, which stores it unchanged. Highlighting is
 * forced by m_isHighligted or else follows the mouse hover while the button is unlocked. The
 * highlight state picks both the panel sprite and the label color.
 */
using UnityEngine;

/// <summary>
/// Push button with a text; clicked when the mouse button is released over it.
/// </summary>
public class CGuiButton : CGui
{
    public int m_textSize = 36;
    public bool m_isCentered = true;
    public bool m_hasBackground = true;
    public bool m_isHighligted;

    string m_text = string.Empty;
    Vector2 m_textOffset;
    bool m_isLocked;

    public CGuiButton(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot = EAnchor.Center) : base(screen, parent, anchor, x, y, pivot)
    {
        m_width = 300;
        m_height = 60;
    }

    /// <summary>
    /// isRaw: the text is shown as given; otherwise it is a text id to localize.
    /// </summary>
    public void SetText(string text, bool isRaw)
    {
        // The resolved string is stored, so a text id is localized once here and not again on
        // later draws.
        m_text = isRaw ? text : SLoc.GetText(text);
    }

    public void SetTextOffset(int2 offset)
    {
        m_textOffset = offset;
    }

    public void SetTextSize(int size)
    {
        m_textSize = size;
    }

    public void SetLocked(bool locked)
    {
        m_isLocked = locked;
    }

    protected override bool IsLocked()
    {
        return m_isLocked;
    }

    protected override bool TakesMouse()
    {
        return true;
    }

    internal override void ApplyText(string text)
    {
        m_text = text;
    }

    protected override void Draw()
    {
        Rect r = GetRect();
        // Locking turns off the hover highlight but not m_isHighligted, so a locked button that is
        // forced to highlight shows the highlight sprite with grey text.
        bool hl = m_isHighligted || (!m_isLocked && IsOver());
        if (m_hasBackground)
            DrawPanel(r, hl ? G.m_main.m_spritePanelHL : G.m_main.m_spriteBt);
        Color color = m_isLocked ? new Color(0.5f, 0.5f, 0.5f) : GColors.Get(hl ? GColors.Enum.White : GColors.Enum.Blue);
        // m_textOffset is multiplied by m_unit, so it uses the same units as the layout. Centered
        // text anchors on the rect center; otherwise it anchors on the left edge at mid-height.
        if (m_isCentered)
            DrawText(m_text, r.center + m_textOffset * m_unit, m_textSize, EAnchor.Center, color);
        else
            DrawText(m_text, new Vector2(r.x, r.center.y) + m_textOffset * m_unit, m_textSize, EAnchor.MiddleLeft, color, TextAlignment.Left);
    }
}
