/*
 * Draws one tooltip for whichever control asked for it this frame. Callers call ShowTooltip every
 * frame while hovering, and OnUpdate consumes that request. The tooltip shows after half a second
 * of continuous asking, fading in at 10 per second and out at 3 per second. The box is placed
 * beside the target rectangle, and its wrapped description is cached until the text changes.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public class SScreenTooltip : SSingletonScreen<SScreenTooltip>
{
    const float m_width = 400;

    /////////////////////////////////////////////////////////////////////////////////////
    
    public void ShowTooltip(Rect targetGuiRect, string title, string desc)
    {
        m_isAsked = true;
        m_strTitle = title;
        m_strDesc = desc;
        m_targetGuiRect = targetGuiRect;
    }
    
    /////////////////////////////////////////////////////////////////////////////////////
    
    protected override void OnUpdate()
    {
        m_askDuration = m_isAsked ? m_askDuration + G.m_deltaTimeReal : 0;
        if (!m_isShown && m_isAsked)
        {
            // A tooltip still fading out reappears at once when another control asks, without the
            // half-second wait.
            if ((m_askDuration > 0.5f) || (m_tooltipAlpha > 0f))
            {
                m_isShown = true;
            }
        }
        if (!m_isAsked)
        {
            m_isShown = false;
        }
        // Cleared each frame, so the tooltip disappears unless ShowTooltip is called again before
        // the next update.
        m_isAsked = false;

        m_tooltipAlpha = Mathf.MoveTowards(m_tooltipAlpha, m_isShown ? 1f : 0f, G.m_deltaTimeReal * (m_isShown ? 10f : 3.0f));

        // Display...

        if (m_tooltipAlpha > 0)
        {
            // Compute size.

            if (m_strDesc != m_strDescPrevious)
            {
                // Wraps the text to 380 wide and returns its height in m_descH.
                m_strDescWrapped = CMesh<CMeshText>.Get(this).WordWrapGuiText(m_width - 20, out m_descH, m_strDesc, 20, EAnchor.UpperLeft, FontStyle.Normal, TextAlignment.Left);
                m_strDescPrevious = m_strDesc;
            }
            
            const float titleH = 25;
            const float descPadding = 10;
            
            // For example, a description 40 high gives a box 25 + 40 + 15 = 80 high.
            float h = titleH + m_descH + 15;
            // Placed right of the target with its yMax matching the target's. If that overflows
            // the screen width, the box moves to the target's left, and y is kept at least 1.
            Rect r = new Rect(m_targetGuiRect.xMax, m_targetGuiRect.yMax - h, m_width, h);

            if (r.xMax > G.m_screenGuiSize.x)
                r.x = m_targetGuiRect.x - r.width;
            if (r.y < 1)
                r.y = 1;

            // Draw.

            Color c = GetColorAlphaModified(Color.white, m_tooltipAlpha);
            CMeshSprite.DrawGuiSpliced(this, false, r, m_spTooltip, c);

            c = GetColorAlphaModified(new Color(0.3f, 0.3f, 0.3f), m_tooltipAlpha);
            
            Vector2 pos = new Vector2(r.x + r.width / 2, r.yMax - 5);
            CMesh<CMeshText>.Get(this).DrawGui(m_strTitle, pos, titleH, EAnchor.UpperCenter, c, FontStyle.Normal, TextAlignment.Center);

            pos = new Vector2(r.x + descPadding, r.yMax - descPadding - titleH);
            CMesh<CMeshText>.Get(this).DrawGui(m_strDescWrapped, pos, 20, EAnchor.UpperLeft, c, FontStyle.Normal, TextAlignment.Left);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public Sprite m_spTooltip;

    bool m_isAsked;
    float m_askDuration;

    float m_tooltipAlpha;
    Rect m_targetGuiRect;
    string m_strTitle;
    string m_strDesc;
    bool m_isShown = true;

    string m_strDescPrevious;
    string m_strDescWrapped;
    float m_descH;
}
