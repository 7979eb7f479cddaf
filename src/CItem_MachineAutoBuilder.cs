/*
 * Activable machine item that holds a recipe list and an all-free flag, with its pickup duration
 * set to -1.
 */
using System.Collections.Generic;

public class CItem_MachineAutoBuilder : CItem_Machine
{
    public bool m_allFree;
    public List<CRecipe> m_recipes = new List<CRecipe>();

    public CItem_MachineAutoBuilder(CTile tile, CTile tileIcon)
        : base(tile, tileIcon, 0, 0x999999, Anchor.Bottom_Small)
    {
        m_isActivable = true;
        m_pickupDuration = -1;
    }
}
