// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CItemCell : CItem
{
    public CItemCell(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, CItemCell.Anchor anchor) : base(tile, tileIcon) { }
    public ushort m_hpMax;
    public Color32 m_mainColor;
    public CItemCell.Anchor m_anchor;
    public Color24 m_light;
    public int m_electricValue;
    public int m_electricityOutletFlags;
    public bool m_electricVariablePower;
    public bool m_isActivable;
    public bool m_isModeChangeable;
    public bool m_isReversable;
    public CTile[] m_tilesAdditionalAnchors;
    public virtual bool IsBlock() => default;
    public bool IsBlockDoor() => default;
    public virtual bool IsReceivingForces() => default;
    public virtual CItemCell.Anchorable IsAnchorableByBig() => default;
    public virtual CItemCell.Anchorable IsAnchorableBySmall() => default;
    public virtual bool IsDrawnOnForeground() => default;
    public virtual CStack[] GetDroppedItems(int2 pos) => default;
    public virtual int GetElectriciyProducedByItem(int i, int j) => default;
    public virtual void ChangeFunction(int2 pos) { }
    public virtual void Activate(int2 pos) { }
    public bool CanItemBeAncheredAt(int2 pos, bool ignoreItem = false) => default;
    public enum Anchor
    {
        NotPlacable,
        Self,
        Special,
        Solid,
        Bottom_Small,
        Everywhere_Small,
        Everyside_Small,
        LeftRightBack_Big,
    }
    public enum Anchorable
    {
        Nowhere,
        Everywhere,
    }
}
