/*
 * A drop-down box whose IsClicked drives both opening and selection, with the result cached so
 * repeated calls in one frame agree. The static m_openList is shared with CGui.IsOver, so controls
 * under an open list do not see the mouse. Entries are stacked downward from the box's bottom
 * edge, and Draw shows them only while this list is the open one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Box showing m_text; a click opens the list of m_texts below it, a click on an entry selects it
/// (m_selection, m_text) and IsClicked is then true for that frame.
/// </summary>
public class CGuiDropDownList : CGui
{
    public List<string> m_texts = new List<string>();
    public int m_selection;
    public string m_text = string.Empty;
    public int m_textListSize = 30;

    // The list open on screen, which hides the controls under it from the mouse.
    internal static CGuiDropDownList m_openList;
    /// <summary>
    /// Frame of the last IsClicked evaluation; m_isClicked holds that frame's answer.
    /// </summary>
    int m_frame = -1;
    bool m_isClicked;

    public CGuiDropDownList(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) : base(screen, parent, anchor, x, y, pivot)
    {
        m_width = 400;
        m_height = 60;
    }

    public override bool IsClicked()
    {
        // Worked out once a frame.
        if (m_frame == SScreen.m_frame)
            return m_isClicked;
        m_frame = SScreen.m_frame;
        m_isClicked = false;
        if (m_openList != this)
        {
            // A click on the closed box opens the list but is not reported as a selection.
            if (base.IsClicked())
                m_openList = this;
            return false;
        }
        if (!Input.GetMouseButtonUp(0))
            return false;
        int entry = GetEntryOver();
        // Any mouse release while open closes the list, even one outside every entry, which then
        // returns false.
        m_openList = null;
        if (entry >= 0 && IsVisible() && !m_screen.IsInputLocked() && TakeClick())
        {
            m_selection = entry;
            m_text = m_texts[entry];
            m_isClicked = true;
        }
        return m_isClicked;
    }

    Rect GetEntryRect(int i)
    {
        Rect r = GetRect();
        // With m_textListSize 30 and m_unit 1, each entry is 45 GUI units high, so entry 0 spans
        // r.y - 45 to r.y.
        float h = m_textListSize * 1.5f * m_unit;
        return new Rect(r.x, r.y - (i + 1) * h, r.width, h);
    }

    int GetEntryOver()
    {
        for (int i = 0; i < m_texts.Count; i++)
            if (GetEntryRect(i).Contains(G.m_mouseGuiPos))
                return i;
        return -1;
    }

    internal bool IsOverList()
    {
        return GetEntryOver() >= 0;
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
        DrawPanel(r, G.m_main.m_spriteDropDownList);
        DrawText(m_text, r.center, 36, EAnchor.Center, GColors.Get(GColors.Enum.Blue));
        if (m_openList != this)
            return;
        for (int i = 0; i < m_texts.Count; i++)
        {
            Rect e = GetEntryRect(i);
            // The last entry gets the bottom panel sprite that closes the list visually.
            DrawPanel(e, i == m_texts.Count - 1 ? G.m_main.m_spriteDropDownListBottom : G.m_main.m_spriteDropDownList);
            DrawText(m_texts[i], e.center, m_textListSize, EAnchor.Center, GColors.Get(i == m_selection ? GColors.Enum.White : GColors.Enum.Blue));
        }
    }
}
