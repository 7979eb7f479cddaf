/*
 * Mineral cell item: a block that receives forces, is anchorable everywhere by both big and small
 * items, and is drawn on the foreground. It keeps a surface and a list of the plants it supports,
 * which CItem_Plant.Init fills through AddSupportedPlant. Replacable minerals use the Self anchor,
 * all others Special.
 */
using System.Collections.Generic;
using UnityEngine;

public class CItem_Mineral : CItemCell
{
    public CSurface m_surface;
    public List<CItem_Plant> m_plantsSupported;
    public bool m_isCrystalGrowingOnWater;
    public bool m_isDisplayInSameDirection;
    public bool m_canBeMetalDetected;

    public CItem_Mineral(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, CSurface surface, bool isReplacable = false)
        : base(tile, tileIcon, hpMax, mainColor, isReplacable ? Anchor.Self : Anchor.Special)
    {
        if (tileIcon != null)
            m_tileIcon.m_textureName = "items_minerals";
        m_surface = surface;

        m_categoryId = "CITEM_MINERAL";
        m_tileTextureName = "items_minerals";
    }

    //*************************************************************************

    public override bool IsBlock()
    {
        return true;
    }

    //*************************************************************************

    public override bool IsReceivingForces()
    {
        return true;
    }

    //*************************************************************************

    public override Anchorable IsAnchorableByBig()
    {
        return Anchorable.Everywhere;
    }

    //*************************************************************************

    public override Anchorable IsAnchorableBySmall()
    {
        return Anchorable.Everywhere;
    }

    //*************************************************************************

    public override bool IsDrawnOnForeground()
    {
        return true;
    }

    //*************************************************************************

    internal void AddSupportedPlant(CItem_Plant plant)
    {
        // Created on first use, so a mineral that no plant lists keeps a null list.
        if (m_plantsSupported == null)
            m_plantsSupported = new List<CItem_Plant>();
        m_plantsSupported.Add(plant);
    }

    //*************************************************************************

    public override CStack[] GetDroppedItems(int2 pos)
    {
        // Only the lead variant drops a stack of organicRockDefense; every other mineral returns
        // null.
        return this == GItems.organicRockDefenseLead ? CStack.CreateList(GItems.organicRockDefense, 1, 1) : null;
    }
}
