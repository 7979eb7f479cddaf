/*
 * Draws a framed background and its title in blue text, hanging 10 scaled units below the top
 * edge. The panel uses the highlight sprite while m_isHL is set, and ApplyText replaces the title.
 */
using UnityEngine;

/// <summary>
/// Framed panel with an optional title at its top.
/// </summary>
public class CGuiPanel : CGui
{
    public string m_title;
    public bool m_isHL;

    public CGuiPanel(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) : base(screen, parent, anchor, x, y, pivot)
    {
    }

    public void SetTitle(string title)
    {
        m_title = title;
    }

    protected override bool TakesMouse()
    {
        return true;
    }

    internal override void ApplyText(string text)
    {
        m_title = text;
    }

    protected override void Draw()
    {
        Rect r = GetRect();
        DrawPanel(r, m_isHL ? G.m_main.m_spritePanelHL : G.m_main.m_spritePanel);
        // The title size is fixed at 40, unlike CGuiButton, whose size is set through m_textSize.
        DrawText(m_title, new Vector2(r.center.x, r.yMax - 10 * m_unit), 40, EAnchor.UpperCenter, GColors.Get(GColors.Enum.Blue));
    }
}
