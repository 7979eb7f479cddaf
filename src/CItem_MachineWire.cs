/*
 * Wire machine item; after the base Init it adds an alternative tile one column right of the main
 * tile, with height 128, on the same texture.
 */
using UnityEngine;

public class CItem_MachineWire : CItem_Machine
{
    public CItem_MachineWire(CTile tile, CTile tileIcon)
        : base(tile, tileIcon, 0, 0x999999, Anchor.Special)
    {
    }

    public override void Init()
    {
        base.Init();
        m_tileAlternative = new CTile(m_tile.m_tileIndex.x + 1, m_tile.m_tileIndex.y, 1, m_tile.m_tileSize.x, 128);
        m_tileAlternative.CreateSprite(m_tile.m_textureName);
    }
}
