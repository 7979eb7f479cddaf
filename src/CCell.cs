// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public struct CCell
{
    public const uint Flag_IsBurning = default;
    public const uint Flag_StreamLFast = default;
    public const uint Flag_StreamRFast = default;
    public const uint Flag_CustomData0 = default;
    public const uint Flag_IsMapped = default;
    public const uint Flag_HasWireRight = default;
    public const uint Flag_HasWireTop = default;
    public const uint Flag_BackWall_0 = default;
    public const uint Flag_IsXReversed = default;
    public const uint Flag_WaterFall = default;
    public static CCell None;
    public ushort m_contentId;
    public ushort m_contentHP;
    public float m_water;
    public Color24 m_light;
    public Color24 m_temp;
    public int m_forceX;
    public int m_forceY;
    public int m_elecProd;
    public int m_elecCons;
    public float Light { get; }
    public bool HasFlag(uint flag) => default;
    public void SetFlag(uint flag, bool value = true) { }
    public int GetCustomData() => default;
    public void SetCustomData(int value) { }
    public CItemCell GetContent() => default;
    public CItem_Wall GetBackwall() => default;
    public CSurfaceBg GetBgSurface() => default;
    public CSurface GetContentSurface() => default;
    public bool IsPassable() => default;
    public bool IsLava(float threshold = 0) => default;
    public bool IsWaterS() => default;
    public bool IsWaterF() => default;
    public bool IsPowered() => default;
    public bool HasGrass() => default;
    public bool HasDeadPlant() => default;
    public bool HasBgSurface() => default;
    public bool HasBgSurfaceOrBackwall() => default;
    public bool IsContentBlock() => default;
    public bool IsContentBlockOrPlat() => default;
    public bool IsContentPlatform() => default;
    public bool IsContentAddingForces() => default;
    public bool IsContentReceivingForces() => default;
    public CItemCell.Anchorable IsContentAnchorableByBig() => default;
    public CItemCell.Anchorable IsContentAnchorableBySmall() => default;
}
