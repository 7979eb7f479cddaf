using UnityEngine;

/// <summary>
/// Walls carry weight and pass forces to their neighbours; a door is a wall that opens (cell flag
/// CustomData0 set = open). Backwalls live in the cell's back layer, platforms hang from the sides.
/// </summary>
public class CItem_Wall : CItemCell
{
    public enum Type
    {
        Wall,
        Backwall,
        Platform,
        Door,
    }

    public Type m_type;
    public float m_forceResist;
    public float m_weight;
    public CTile m_tileDoorClosed;

    //*************************************************************************

    public CItem_Wall(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, Type type = Type.Wall, float weight = 0, float forceResist = 0, CTile tileDoorClosed = null)
        : base(tile, tileIcon, hpMax, mainColor, type == Type.Platform ? Anchor.LeftRightBack_Big : type == Type.Backwall ? Anchor.Back_Big : Anchor.Self)
    {
        m_type = type;
        m_weight = weight;
        m_forceResist = forceResist;
        m_tileDoorClosed = tileDoorClosed;
        m_isActivable = type == Type.Door;
        m_categoryId = "CITEM_WALL";
        m_tileTextureName = "items_walls";
    }

    //*************************************************************************

    public override void Init()
    {
        base.Init();
        if (m_tileDoorClosed != null)
            m_tileDoorClosed.CreateSprite(m_tileTextureName);
    }

    /// <summary>
    /// A door counts as a block; whether it blocks now depends on its cell (open or closed).
    /// </summary>
    public override bool IsBlock()
    {
        return m_type == Type.Wall || m_type == Type.Door;
    }

    public override bool IsReceivingForces()
    {
        return m_type == Type.Wall || m_type == Type.Door;
    }

    public override Anchorable IsAnchorableByBig()
    {
        return IsReceivingForces() ? Anchorable.Everywhere : Anchorable.Nowhere;
    }

    public override Anchorable IsAnchorableBySmall()
    {
        return IsReceivingForces() ? Anchorable.Everywhere : m_type == Type.Platform ? Anchorable.Top : Anchorable.Nowhere;
    }

    public override bool IsDrawnOnForeground()
    {
        return IsReceivingForces();
    }

    public override void Activate(int2 pos)
    {
        base.Activate(pos);
        if (m_type == Type.Door)
            SWorld.Grid[pos.x, pos.y].SetFlag(CCell.Flag_CustomData0, !SWorld.Grid[pos.x, pos.y].HasFlag(CCell.Flag_CustomData0));
    }
}
