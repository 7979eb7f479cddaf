using UnityEngine;
using SpaceCraft;

/// <summary>
/// Item that can stand in a world cell. The anchor says what must be around the cell for the item
/// to hold there; the Anchorable answers say what this item offers to its neighbours.
/// </summary>
public class CItemCell : CItem
{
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
        Back_Big,
    }

    /// <summary>
    /// Top: only an item standing on it can anchor to it (platforms).
    /// </summary>
    public enum Anchorable
    {
        Nowhere,
        Everywhere,
        Top,
    }

    public ushort m_hpMax;
    public Color32 m_mainColor;
    public Anchor m_anchor;
    public Color24 m_light;
    /// <summary>
    /// Above 0 a producer, below 0 a consumer; 255 is the variable output of the logic machines.
    /// </summary>
    public int m_electricValue;
    /// <summary>
    /// Corners where wires connect: 1 below-right, 2 top-right, 4 top-left, 8 below-left.
    /// </summary>
    public int m_electricityOutletFlags;
    public bool m_electricVariablePower;
    public bool m_isActivable;
    public bool m_isModeChangeable;
    public bool m_isReversable;
    public CTile[] m_tilesAdditionalAnchors;

    //*************************************************************************

    public CItemCell(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, Anchor anchor) : base(tile, tileIcon)
    {
        m_hpMax = hpMax;
        m_mainColor = new Color32((byte)(mainColor >> 16), (byte)(mainColor >> 8), (byte)mainColor, 255);
        m_anchor = anchor;
    }

    //*************************************************************************

    public override void Init()
    {
        base.Init();

        // The anchored variants sit right of the main tile in the same sheet: one (on a background)
        // for small items that go everywhere, three (right, left, both) for big left/right items.
        int nb = m_anchor == Anchor.LeftRightBack_Big ? 3 : m_anchor == Anchor.Everywhere_Small ? 1 : 0;
        if (nb > 0 && m_tile != null && m_tilesAdditionalAnchors == null)
        {
            m_tilesAdditionalAnchors = new CTile[nb];
            for (int i = 0; i < nb; i++)
            {
                m_tilesAdditionalAnchors[i] = new CTile(m_tile.m_tileIndex.x + 1 + i, m_tile.m_tileIndex.y, 1, m_tile.m_tileSize.x, m_tile.m_tileSize.y);
                m_tilesAdditionalAnchors[i].CreateSprite(m_tile.m_textureName);
            }
        }
    }

    //*************************************************************************

    public virtual bool IsBlock()
    {
        return false;
    }

    public bool IsBlockDoor()
    {
        return this is CItem_Wall && (this as CItem_Wall).m_type == CItem_Wall.Type.Door;
    }

    public virtual bool IsReceivingForces()
    {
        return false;
    }

    public virtual Anchorable IsAnchorableByBig()
    {
        return Anchorable.Nowhere;
    }

    public virtual Anchorable IsAnchorableBySmall()
    {
        return Anchorable.Nowhere;
    }

    public virtual bool IsDrawnOnForeground()
    {
        return false;
    }

    /// <summary>
    /// Null means the item itself is dropped.
    /// </summary>
    public virtual CStack[] GetDroppedItems(int2 pos)
    {
        return null;
    }

    public virtual int GetElectriciyProducedByItem(int i, int j)
    {
        return m_electricValue;
    }

    public virtual void ChangeFunction(int2 pos)
    {
    }

    public virtual void Activate(int2 pos)
    {
    }

    //*************************************************************************

    /// <summary>
    /// True when the item may stand at pos. With ignoreItem the item is not in the cell yet (it is
    /// being placed): the cell, or its back layer for a backwall, must then be free, except that a
    /// wall may replace a wall. Without it the item is in the cell and only its support is checked.
    /// </summary>
    public bool CanItemBeAncheredAt(int2 pos, bool ignoreItem = false)
    {
        CCell[,] grid = SWorld.Grid;
        CItemCell content = grid[pos.x, pos.y].GetContent();

        if (ignoreItem)
        {
            if (m_anchor == Anchor.NotPlacable)
                return false;
            if (m_anchor == Anchor.Back_Big ? grid[pos.x, pos.y].GetBackwall() != null : content != null && !(content.IsReceivingForces() && content is CItem_Wall && this is CItem_Wall && IsReceivingForces()))
                return false;
        }

        Anchorable below = grid[pos.x, pos.y - 1].IsContentAnchorableBySmall();
        bool back = grid[pos.x, pos.y].HasBgSurfaceOrBackwall();
        switch (m_anchor)
        {
            case Anchor.NotPlacable:
            case Anchor.Special:
                // Plants stand on the cell below, trees on it or on their own lower part; other
                // items (minerals, wires) hold by themselves.
                if (this is CItem_Tree && grid[pos.x, pos.y - 1].GetContent() == this)
                    return true;
                return !(this is CItem_Plant) || below != Anchorable.Nowhere;
            case Anchor.Solid:
                return below == Anchorable.Everywhere || back;
            case Anchor.Bottom_Small:
                return below != Anchorable.Nowhere;
            case Anchor.Everywhere_Small:
            case Anchor.Everyside_Small:
                return below != Anchorable.Nowhere
                    || grid[pos.x, pos.y + 1].IsContentAnchorableBySmall() == Anchorable.Everywhere
                    || grid[pos.x + 1, pos.y].IsContentAnchorableBySmall() == Anchorable.Everywhere
                    || grid[pos.x - 1, pos.y].IsContentAnchorableBySmall() == Anchorable.Everywhere
                    || (back && m_anchor == Anchor.Everywhere_Small);
            case Anchor.LeftRightBack_Big:
                return back
                    || grid[pos.x + 1, pos.y].IsContentAnchorableByBig() == Anchorable.Everywhere
                    || grid[pos.x - 1, pos.y].IsContentAnchorableByBig() == Anchorable.Everywhere;
            case Anchor.Back_Big:
                // A backwall stands on a background surface, or on a backwall or a block below.
                return grid[pos.x, pos.y].HasBgSurface() || grid[pos.x, pos.y - 1].GetBackwall() != null
                    || grid[pos.x, pos.y - 1].IsContentAnchorableByBig() == Anchorable.Everywhere;
        }
        return true;
    }
}
