/*
 * Plant material item with life conditions, an optional dead tile and a cap on nearby plants. Init
 * registers the plant with every mineral listed in its conditions, so m_conditions must be set
 * before Init runs. A cell holding a dead plant drops the dead-plant stack instead of the base
 * drops.
 */
using UnityEngine;

public class CItem_Plant : CItem_Material
{
    internal CTile m_tileDead;
    internal CLifeConditions m_conditions;
    CStack[] m_droppedItemDead;
    internal int m_nbNearbyPlantsMax;
    internal float m_spontaneousGrowAdditionnalChance;

    public CItem_Plant(CTile tile, CTile tileIcon, ushort hpMax = 0, uint mainColor = 0xffff6e, Anchor anchor = Anchor.NotPlacable, CLifeConditions conditions = null, CTile tileDead = null, int nbNearbyPlantsMax = 1)
        : base(tile, tileIcon, hpMax, mainColor, anchor)
    {
        m_conditions = conditions;
        m_nbNearbyPlantsMax = nbNearbyPlantsMax;

        m_tileDead = tileDead;
        // Built in the constructor, so GItems.deadPlant is read at construction time.
        m_droppedItemDead = new CStack[] { new CStack(GItems.deadPlant, 1, 1) };
        if (m_tileDead != null)
            m_tileDead.CreateSprite("items_materials");

        m_pickupDuration = 60;
    }

    //*************************************************************************

    public override void Init()
    {
        base.Init();

        for (int i = 0; i < m_conditions.m_minerals.Length; i++)
            m_conditions.m_minerals[i].AddSupportedPlant(this);
    }

    //*************************************************************************

    public override CStack[] GetDroppedItems(int2 pos)
    {
        return SWorld.Grid[pos.x, pos.y].HasDeadPlant() ? m_droppedItemDead : base.GetDroppedItems(pos);
    }
}
