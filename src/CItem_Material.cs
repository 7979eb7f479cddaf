/*
 * Material cell item preset with a pickup duration of 180, the material category and the materials
 * texture; it is not placable by default.
 */
using UnityEngine;

public class CItem_Material : CItemCell
{
    internal CItem_Material(CTile tile, CTile tileIcon, ushort hpMax = 0, uint mainColor = 0xffffff, Anchor anchor = Anchor.NotPlacable)
        : base(tile, tileIcon, hpMax, mainColor, anchor)
    {
        m_pickupDuration = 180;
        m_categoryId = "CITEM_MATERIAL";
        m_tileTextureName = "items_materials";
    }
}
