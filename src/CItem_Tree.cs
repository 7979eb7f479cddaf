/*
 * Tree plant item with four segment tiles (top, two middle, bottom); Init sizes them to 256 and
 * builds dead copies on the trees_dead texture. Drops depend only on the cell directly below. When
 * that cell is passable, the tree drops stacks of itself and of its wood item; otherwise it drops
 * the empty young list.
 */
using UnityEngine;

public class CItem_Tree : CItem_Plant
{
    internal CTile[] m_tilesAlive;
    internal CTile[] m_tilesDead;

    CStack[] m_droppedItemYoung;
    CStack[] m_droppedItem;
    internal int m_heightMax = 4;

    public CItem_Tree(CTile tile, CTile tileIcon, ushort hpMax = 0, uint mainColor = 0xffff6e, CLifeConditions conditions = null, CItem droppedWood = null, int height = 4, int nbNearbyPlantsMax = 0, CTile tileTop = null, CTile tile1 = null, CTile tile2 = null, CTile tileBottom = null)
        : base(tile, tileIcon, hpMax, mainColor, Anchor.Special, conditions, null, nbNearbyPlantsMax)
    {
        m_tilesAlive = new CTile[] { tileTop, tile1, tile2, tileBottom };
        m_heightMax = height;
        m_droppedItemYoung = new CStack[0];
        m_droppedItem = new CStack[] { new CStack(this, 1, 0.3f), new CStack(droppedWood, 1, 1) };
    }

    //*************************************************************************

    public override void Init()
    {
        base.Init();

        m_tilesDead = new CTile[m_tilesAlive.Length];

        for (int i = 0; i < m_tilesAlive.Length; i++)
        {
            if (m_tilesAlive[i] != null)
            {
                // Forces each segment to size 256 before its sprite is created, matching the dead
                // copy made next.
                m_tilesAlive[i].m_tileSize = int2.one * 256;
                m_tilesAlive[i].CreateSprite("trees");
                // Dead copies share the alive tile's index; a null segment leaves null at that
                // slot in both arrays.
                m_tilesDead[i] = new CTile(m_tilesAlive[i].m_tileIndex.x, m_tilesAlive[i].m_tileIndex.y, 1, 256, 256);
                m_tilesDead[i].CreateSprite("trees_dead");
            }
        }
    }

    //*************************************************************************

    public override CStack[] GetDroppedItems(int2 pos)
    {
        return SWorld.Grid[pos.x, pos.y - 1].IsPassable() ? m_droppedItem : m_droppedItemYoung;
    }
}
