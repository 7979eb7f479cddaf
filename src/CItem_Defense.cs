/*
 * Describes a placed defense: detection range, firing arc, attack and unit tile. The description
 * gains hit points, damage and shots per second. Activation first activates the defense unit found
 * in the cell, then runs the base cell activation. DisplayRangeLine draws the attack range on the
 * shared gui line renderer. It draws either a stair-step outline of the cells whose centers lie
 * inside the range circle, or an arc sector between the minimum and maximum angles.
 */
using UnityEngine;

public class CItem_Defense : CItemCell
{
    public CAttackDesc m_attack;

    public float m_rangeDetection;
    public float m_angleMinDeg;
    public float m_angleMaxDeg;
    public CTile m_tileUnit;
    public bool m_displayRangeOnCells;
    public bool m_neverUnspawn;
    /// <summary>
    /// In cell units; its center (0.5, 0.4) is the point the range is measured from in
    /// DisplayRangeLine.
    /// </summary>
    public Rect m_colRect = new Rect(0.1f, 0.0f, 0.8f, 0.8f);

    //*************************************************************************

    public CItem_Defense(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, float rangeDetection, float angleMin, float angleMax, CAttackDesc attack, CTile tileUnit)
        : base(tile, tileIcon, hpMax, mainColor, Anchor.Bottom_Small)
    {
        m_rangeDetection = rangeDetection;
        m_angleMinDeg = angleMin;
        m_angleMaxDeg = angleMax;
        m_attack = attack;

        m_tileUnit = tileUnit;
        if (m_tileUnit != null)
            m_tileUnit.CreateSprite("items_defenses");

        m_categoryId = "CITEM_DEFENSE";
        m_tileTextureName = "items_defenses";
    }

    //*************************************************************************

    public override void Activate(int2 pos)
    {
        CUnit unit = SSingleton<SUnits>.Inst.GetUnitDefenseInCell(pos);
        unit.OnActivate();
        base.Activate(pos);
    }

    //********************************************************************

    protected override string GetAdditionalDesc()
    {
        // Shots per second is the reciprocal of the cooldown rounded to one decimal: a cooldown of
        // 0.4 gives 2.5, while a cooldown of zero or less shows 0 instead of dividing.
        return SLoc.GetText("TURRET_ADD_DESC", false, m_hpMax, m_attack.m_damage, m_attack.m_cooldown > 0 ? SMisc.Round(1 / m_attack.m_cooldown, 1) : 0);
    }

    //********************************************************************

    internal void DisplayRangeLine(int2 cellPos, bool reversed = false)
    {
        Vector2 cellCenter = (Vector2)cellPos + m_colRect.center;
        int index = 0;
        if (m_displayRangeOnCells)
        {
            // Reserves (1 + 2 * whole range) * 8 + 1 points, so a range of 3 or 3.5 both reserve
            // 57.
            SParticles.gui_line.DrawLine((1 + (int)m_attack.m_range * 2) * 8 + 1);
            // Starts on the turret's row, at the vertex right of the last cell in range: range
            // rounded up, so a whole range of 3 starts 3 vertices to the right and 3.5 starts 4.
            int2 start = cellPos + int2.right * Mathf.CeilToInt(m_attack.m_range);
            int2 first = start;
            int2 previous = int2.zero;
            int2 next;
            float rangeSq = m_attack.m_range * m_attack.m_range;
            // Walks vertex to vertex along the boundary: each step tests the centers of the four
            // cells sharing the current vertex. It moves along an edge that separates an inside
            // cell from an outside one, never straight back to the previous vertex. It stops on
            // returning to the first vertex, when no edge qualifies, or after 200 steps.
            for (int i = 0; i < 200; i++)
            {
                bool inTopLeft = ((Vector2)start + new Vector2(-0.5f, 0.5f) - cellCenter).sqrMagnitude < rangeSq;
                bool inTopRight = ((Vector2)start + new Vector2(0.5f, 0.5f) - cellCenter).sqrMagnitude < rangeSq;
                bool inBottomLeft = ((Vector2)start + new Vector2(-0.5f, -0.5f) - cellCenter).sqrMagnitude < rangeSq;
                bool inBottomRight = ((Vector2)start + new Vector2(0.5f, -0.5f) - cellCenter).sqrMagnitude < rangeSq;

                // Top cells differing means the vertical edge above the vertex lies on the
                // boundary; the other branches apply the same test below, right and left.
                if (inTopLeft != inTopRight && previous != start + int2.up)
                    next = start + int2.up;
                else if (inBottomLeft != inBottomRight && previous != start - int2.up)
                    next = start - int2.up;
                else if (inBottomRight != inTopRight && previous != start + int2.right)
                    next = start + int2.right;
                else if (inBottomLeft != inTopLeft && previous != start - int2.right)
                    next = start - int2.right;
                else
                    break;
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, start);
                // Each step writes two points, the vertex and a point 0.999 of the way to the next
                // vertex.
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, (Vector2)start + (next - start) * 0.999f);
                previous = start;
                start = next;
                if (start == first)
                    break;
            }
            // Closes the outline back at the first vertex.
            SParticles.gui_line.m_lineRenderer.SetPosition(index++, first);
        }
        else
        {
            // A span of 360 degrees or more is drawn as a whole circle, without the two radii back
            // to the center.
            bool full = m_angleMaxDeg - m_angleMinDeg >= 360;
            float angle1 = full ? 0 : m_angleMinDeg * Mathf.Deg2Rad;
            float angle2 = full ? (Mathf.PI * 2) : m_angleMaxDeg * Mathf.Deg2Rad;
            // Mirrors the arc about the vertical axis (a becomes pi minus a), swapping the ends so
            // angle1 stays the smaller: 0..90 degrees becomes 90..180.
            if (reversed)
            {
                float tmp = angle1;
                angle1 = Mathf.PI - angle2;
                angle2 = Mathf.PI - tmp;
            }
            // One point per 0.1 rad step plus the end point, then 1 more for a circle or 5 for a
            // sector. For a 90 degree sector, 1.5708 / 0.1 gives 15, so 15 + 1 + 5 = 21: 16 loop
            // points, the end point and four closing points.
            int length = (int)((angle2 - angle1) / 0.1f) + 1 + (full ? 1 : 5);
            SParticles.gui_line.DrawLine(length);

            for (float angle = angle1; angle < angle2; angle += 0.1f)
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, cellCenter + SMisc.GetVector(angle, m_attack.m_range));
            SParticles.gui_line.m_lineRenderer.SetPosition(index++, cellCenter + SMisc.GetVector(angle2, m_attack.m_range));

            if (!full)
            {
                // Closes the sector: a point just past angle2 on the rim, a point barely off the
                // center along angle2, the center, then out to the rim at angle1.
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, cellCenter + SMisc.GetVector(angle2 + 0.001f, m_attack.m_range));
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, cellCenter + SMisc.GetVector(angle2, 0.001f));
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, cellCenter);
                SParticles.gui_line.m_lineRenderer.SetPosition(index++, cellCenter + SMisc.GetVector(angle1, m_attack.m_range));
            }
        }
    }
}
