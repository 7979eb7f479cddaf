/*
 * Teleporter machine. Activating a powered teleporter fills a shared static list: entry 0 is that
 * teleporter and the rest are every other teleporter cell in the grid. The arrow positions and
 * Teleport both index that list, so they depend on Activate having filled it. Teleport moves the
 * player only while the source is still a powered teleporter and the target still holds one.
 */
using System.Collections.Generic;
using UnityEngine;
using SpaceCraft;

public class CItem_MachineTeleport : CItem_Machine
{
    public CItem_MachineTeleport(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, Anchor anchor = Anchor.NotPlacable)
        : base(tile, tileIcon, hpMax, mainColor, anchor)
    {
    }

    static List<int2> m_teleportersPos = new List<int2>();
    public static List<int2> TeleportersPos
    {
        get { return m_teleportersPos; }
        set { m_teleportersPos = value; }
    }

    //*************************************************************************

    public static Vector2 GetTeleportersArrowPos(int i)
    {
        // Puts arrow i two cells from the source cell's center toward target i, plus 0.5% of the
        // full offset. A target 10 cells to the right gives center + (2.05, 0); for i = 0 the
        // offset is zero and the arrow sits at the center.
        Vector2 v = m_teleportersPos[i] - m_teleportersPos[0];
        return (Vector2)m_teleportersPos[0] + Vector2.one * 0.5f + v.normalized * 2.0f + 0.005f * v;
    }

    //*************************************************************************

    public static void Teleport(int i)
    {
        int2 from = m_teleportersPos[0];
        int2 to = m_teleportersPos[i];
        if (SWorld.Grid[from.x, from.y].GetContent() == GItems.teleport
        && SWorld.Grid[from.x, from.y].IsPowered()
        && SWorld.Grid[to.x, to.y].GetContent() == GItems.teleport)
        {
            // Lands at the horizontal center of the target cell, a quarter cell up.
            G.m_player.Pos = (Vector2)to + new Vector2(0.5f, 0.25f);
            SAudio.Get("teleport", "Solo").Play(G.m_player.Pos, 1.0f);
            SWorld.SetLightAround(to, 4.0f, Color24.WhiteBright);
            G.m_zoom = 2;
        }
    }

    //*************************************************************************

    public override void Activate(int2 pos)
    {
        base.Activate(pos);
        if (!SWorld.Grid[pos.x, pos.y].IsPowered())
        {
            SSingletonScreen<SScreenMessages>.Inst.AddMessage(SLoc.GetText("MESSAGE_TELEPORTER_UNPOWERED"), SScreenMessages.MessageType.Red, Vector2.up * 300, 1.5f);
            return;
        }
        // Cleared only after power is confirmed, so an unpowered activation keeps any earlier
        // list.
        m_teleportersPos.Clear();
        m_teleportersPos.Add(new int2(pos.x, pos.y));
        for (int x = 0; x < G.m_gs.x; x++)
            for (int y = 0; y < G.m_gs.y; y++)
                if (SWorld.Grid[x, y].GetContent() == GItems.teleport)
                    if (x != pos.x || y != pos.y)
                        m_teleportersPos.Add(new int2(x, y));
        // Only the source was found, so the list is emptied and no targets remain.
        if (m_teleportersPos.Count == 1)
        {
            SSingletonScreen<SScreenMessages>.Inst.AddMessage(SLoc.GetText("MESSAGE_TELEPORT_NOT_FOUND"), SScreenMessages.MessageType.Red, Vector2.up * 300, 1.5f);
            m_teleportersPos.Clear();
        }
    }
}
