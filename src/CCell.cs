using System;
using UnityEngine;
using SpaceCraft;

/// <summary>
/// One cell of the world grid. A struct: the grid is allocated without constructing cells and
/// every change is made in place on the array element (SWorld.Grid[i, j].SetFlag(...)).
/// </summary>
public struct CCell
{
    // Flags are bits of m_flags; HasFlag with several bits means "any of them".
    public const uint Flag_IsBurning = 1u << 0;
    public const uint Flag_StreamLFast = 1u << 1;
    public const uint Flag_StreamRFast = 1u << 2;
    public const uint Flag_IsMapped = 1u << 3;
    // Wires lie on the cell edges: Flag_HasWireRight << 1 is the top wire.
    public const uint Flag_HasWireRight = 1u << 4;
    public const uint Flag_HasWireTop = 1u << 5;
    public const uint Flag_BackWall_0 = 1u << 6;
    public const uint Flag_IsXReversed = 1u << 7;
    public const uint Flag_WaterFall = 1u << 8;
    // The liquid of the cell (m_water) is lava.
    internal const uint Flag_IsLava = 1u << 9;
    // The grass on a dirt cell (kept when the content is set again).
    internal const uint Flag_HasGrass = 1u << 10;
    // The custom data of the content takes the 8 top bits; its bit 0 is Flag_CustomData0 (a
    // switch or door on, a plant dead). SWorld.SetContent clears it.
    public const uint Flag_CustomData0 = 1u << CustomDataShift;
    const int CustomDataShift = 24;

    public static CCell None;

    public ushort m_contentId;
    public ushort m_contentHP;
    internal uint m_flags;
    // Index in GSurfaces.BgSurfacesList, 0 for none.
    internal byte m_bgSurfaceId;
    public float m_water;
    public Color24 m_light;
    public Color24 m_temp;
    public int m_forceX;
    public int m_forceY;
    public int m_elecProd;
    public int m_elecCons;

    /// <summary>
    /// Light level on a 0-255 scale: the strongest channel.
    /// </summary>
    public float Light
    { get { return Math.Max(m_light.r, Math.Max(m_light.g, m_light.b)); } }

    public bool HasFlag(uint flag)
    {
        return (m_flags & flag) != 0;
    }

    public void SetFlag(uint flag, bool value = true)
    {
        if (value)
            m_flags |= flag;
        else
            m_flags &= ~flag;
    }

    public int GetCustomData()
    {
        return (int)(m_flags >> CustomDataShift);
    }

    public void SetCustomData(int value)
    {
        m_flags = (m_flags & ((1u << CustomDataShift) - 1)) | ((uint)(value & 0xFF) << CustomDataShift);
    }

    public CItemCell GetContent()
    {
        return m_contentId == 0 ? null : GItems.Items[m_contentId] as CItemCell;
    }

    /// <summary>
    /// The backwall is a flag for now: one kind of backwall.
    /// </summary>
    public CItem_Wall GetBackwall()
    {
        return HasFlag(Flag_BackWall_0) ? GItems.backwall as CItem_Wall : null;
    }

    public CSurfaceBg GetBgSurface()
    {
        return m_bgSurfaceId == 0 ? null : GSurfaces.BgSurfacesList[m_bgSurfaceId];
    }

    public CSurface GetContentSurface()
    {
        CItem_Mineral mineral = GetContent() as CItem_Mineral;
        return mineral != null ? mineral.m_surface : null;
    }

    public bool IsPassable()
    {
        return !IsContentBlock();
    }

    public bool IsLava(float threshold = 0)
    {
        return HasFlag(Flag_IsLava) && m_water > threshold;
    }

    // Still water (or lava) in the cell.
    public bool IsWaterS()
    {
        return m_water > 0.001f && !HasFlag(Flag_WaterFall);
    }

    // Falling water.
    public bool IsWaterF()
    {
        return m_water > 0.001f && HasFlag(Flag_WaterFall);
    }

    public bool IsPowered()
    {
        return m_elecProd > 0 && m_elecProd >= m_elecCons;
    }

    /// <summary>
    /// Only a surface that has a grass variant shows grass.
    /// </summary>
    public bool HasGrass()
    {
        CSurface surface = GetContentSurface();
        return HasFlag(Flag_HasGrass) && surface != null && surface.m_surfaceGrass != null;
    }

    public bool HasDeadPlant()
    {
        return HasFlag(Flag_CustomData0) && GetContent() is CItem_Plant;
    }

    public bool HasBgSurface()
    {
        return m_bgSurfaceId != 0;
    }

    public bool HasBgSurfaceOrBackwall()
    {
        return m_bgSurfaceId != 0 || HasFlag(Flag_BackWall_0);
    }

    /// <summary>
    /// A door is a block only while closed (custom data bit 0 = open).
    /// </summary>
    public bool IsContentBlock()
    {
        CItemCell content = GetContent();
        if (content == null)
            return false;
        if (content.IsBlockDoor())
            return !HasFlag(Flag_CustomData0);
        return content.IsBlock();
    }

    public bool IsContentBlockOrPlat()
    {
        return IsContentBlock() || IsContentPlatform();
    }

    /// <summary>
    /// A platform is a wall that is not a block.
    /// </summary>
    public bool IsContentPlatform()
    {
        CItemCell content = GetContent();
        return content is CItem_Wall && !content.IsBlock();
    }

    public bool IsContentAddingForces()
    {
        return GetContent() is CItem_Wall;
    }

    public bool IsContentReceivingForces()
    {
        CItemCell content = GetContent();
        return content != null && content.IsReceivingForces();
    }

    public CItemCell.Anchorable IsContentAnchorableByBig()
    {
        CItemCell content = GetContent();
        return content != null ? content.IsAnchorableByBig() : CItemCell.Anchorable.Nowhere;
    }

    public CItemCell.Anchorable IsContentAnchorableBySmall()
    {
        CItemCell content = GetContent();
        return content != null ? content.IsAnchorableBySmall() : CItemCell.Anchorable.Nowhere;
    }
}
