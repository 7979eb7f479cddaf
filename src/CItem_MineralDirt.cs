/*
 * Replacable mineral (Self anchor) that also keeps optional grass life conditions, which stay null
 * when not given.
 */
using UnityEngine;

public class CItem_MineralDirt : CItem_Mineral
{
    public CLifeConditions m_grassConditions;

    public CItem_MineralDirt(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, CSurface surface, CLifeConditions grassConditions = null)
        : base(tile, tileIcon, hpMax, mainColor, surface, true)
    {
        m_grassConditions = grassConditions;
    }
}
