/*
 * Each Update copies the content hp of the defense's grid cell into m_hp, and the unit is removed
 * once that cell no longer holds its item. Unpowered consumers idle, and repairers heal cells.
 * Other defenses aim either at the mouse after OnActivate or at the nearest visible aggressive
 * monster in arc and range, then call Fire when the cooldown allows. Damage is applied to the cell
 * through SWorld, and hp is read back from the cell afterward.
 */
using UnityEngine;

// The turret unit standing on a CItem_Defense cell: its hp is the cell's hp, it aims at the nearest
// aggressive monster in range and fires through its item's attack.
public class CUnitDefense : CUnit
{
    //----------------------------------------------------------------
    public new class CDesc : CUnit.CDesc
    {
        /// <summary>
        /// Speed and armor are 0 and hp is 1; once m_item is set, GetHpMax reads the item's max hp
        /// instead.
        /// </summary>
        public CDesc(Vector2 size) : base(0, 0, size, 1, 0)
        {
        }
    }//class

    //----------------------------------------------------------------
    // Zone of the old basalt, near the lava depths (the ship AI talks about it when the player is in).
    public static Rect LavaExplosiveTriggerArea = new Rect(380, 15, 70, 45);

    public CItem_Defense m_item;
    /// <summary>
    /// The turret points straight up (90°) until it first aims.
    /// </summary>
    float m_angleRad = Mathf.PI * 0.5f;

    internal CUnitDefense(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
    }

    public float GetAngleRad()
    {
        return m_angleRad;
    }

    public override float GetHpMax()
    {
        return m_item != null ? m_item.m_hpMax : m_uDesc.m_hpMax;
    }

    public override float GetArmor()
    {
        return 0;
    }

    /// <summary>
    /// This override does nothing, so defenses can't be knocked back.
    /// </summary>
    public override void Push(Vector2 force)
    {
    }

    public override void Damage(float damage, CUnit attacker = null, bool showDamage = false)
    {
        if (!IsAlive())
            return;
        // Damage under 1 is raised to 1 before the ushort cast, so every hit costs the cell at
        // least 1 hp.
        SSingleton<SWorld>.Inst.DoDamageToCell(PosCell, (ushort)Mathf.Max(1, damage), 1, showDamage);
        // If the hit destroyed or replaced the content, hp becomes 0 and OnDeath runs.
        m_hp = SWorld.Grid[PosCell.x, PosCell.y].GetContent() == m_item ? SWorld.Grid[PosCell.x, PosCell.y].m_contentHP : 0;
        if (IsAlive())
            OnHit(attacker);
        else
            OnDeath(attacker);
    }

    //----------------------------------------------------------------
    internal override bool Update()
    {
        CCell cell = SWorld.Grid[PosCell.x, PosCell.y];
        m_hp = cell.GetContent() == m_item ? cell.m_contentHP : 0;
        if (!IsAlive())
            return false;
        // A defense that consumes power acts only when its cell is powered.
        if (m_item.m_electricValue < 0 && !cell.IsPowered())
            return true;

        CAttackDesc attack = m_item.m_attack;
        // The item's collision rect center is offset from the cell's lower-left corner.
        Vector2 center = (Vector2)PosCell + m_item.m_colRect.center;
        bool reversed = cell.HasFlag(CCell.Flag_IsXReversed);
        // A positive detection range replaces the attack range for targeting. For a mine with
        // detection 2 and attack range 4, Fire sees the larger attack range and makes an area hit
        // of radius 4.
        float range = m_item.m_rangeDetection > 0 ? m_item.m_rangeDetection : attack.m_range;

        // Repairers never target monsters; Repair runs its own cooldown check.
        if (m_item == GItems.turretReparator || m_item == GItems.turretReparatorMK2)
        {
            Repair(attack, range);
            return true;
        }

        // Activated by the player: one shot toward the mouse.
        Vector2 aim = Vector2.zero;
        if (m_isActivated)
        {
            // The flag is cleared even if the cooldown then blocks the shot, so an activation
            // during cooldown only turns the turret. The mouse aim ignores range and arc.
            m_isActivated = false;
            aim = G.m_mouseWorldPos;
        }
        else
        {
            // Distances are compared squared, and each closer candidate shrinks the bound. The
            // result is the nearest aggressive monster inside the arc with no ground between it
            // and the center.
            float distMin = range * range;
            for (int i = 0; i < G.m_units.Count; i++)
            {
                CUnitMonster monster = G.m_units[i] as CUnitMonster;
                if (monster == null || !monster.IsAlive() || !monster.IsAggressive())
                    continue;
                Vector2 d = monster.PosCenter - center;
                if (d.sqrMagnitude < distMin && IsAngleInArc(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg, reversed) && SMiscCols.CheckCol_SegmentGround(center, monster.PosCenter) == Vector2.zero)
                {
                    distMin = d.sqrMagnitude;
                    aim = monster.PosCenter;
                }
            }
        }
        // When nothing was found, the current angle is kept and nothing fires.
        if (aim == Vector2.zero)
            return true;

        m_angleRad = Mathf.Atan2(aim.y - center.y, aim.x - center.x);
        if (GVars.m_simuTimeD > m_lastFireTime + attack.m_cooldown)
        {
            m_lastFireTime = GVars.SimuTime;
            Fire(attack, center, aim, range);
        }
        return true;
    }

    void Fire(CAttackDesc attack, Vector2 center, Vector2 aim, float range)
    {
        Vector2 posFire = center + (aim - center).normalized * 0.4f;
        // A range beyond the detection (mines) hits everything around.
        if (m_item.m_displayRangeOnCells || (attack.m_bulletDesc == null && attack.m_range > range))
        {
            SUnits.DoDamageAOE(center, attack.m_range, attack.m_damage, null, attack.m_knockbackTarget, false, true, SItems.LightningStrikeMode.None, float.MinValue, float.MaxValue, true);
            // The explosive (range shown on the cells) goes with the ground around it.
            if (m_item.m_displayRangeOnCells)
            {
                SWorld.Inst.DestroyCell(PosCell, 0);
                SWorld.DoDamageAOE(center, (int)attack.m_range, attack.m_damage);
            }
        }
        else
            for (int i = 0; i < Mathf.Max(1, attack.m_nbAttacks); i++)
            {
                // An m_nbAttacks of 0 or less still fires once.
                if (attack.m_bulletDesc != null)
                    SSingleton<SBullets>.Inst.FireBullet(attack, this, posFire, aim);
                else
                {
                    // Without a projectile the hit is immediate, shown by a small lightning.
                    CUnitMonster target = null;
                    // The target is the first live monster whose box contains the aim point, which
                    // is not necessarily the nearest one.
                    for (int j = 0; j < G.m_units.Count && target == null; j++)
                        if (G.m_units[j] is CUnitMonster && G.m_units[j].IsAlive() && G.m_units[j].RectCol.Contains(aim))
                            target = G.m_units[j] as CUnitMonster;
                    SItems.AddLightningStrike(posFire, aim, SItems.LightningStrikeMode.Small);
                    if (target != null)
                    {
                        // Armor is subtracted flat with a floor of 1, so damage 10 against armor
                        // 12 still deals 1.
                        target.Damage(Mathf.Max(1f, attack.m_damage - target.GetArmor()), this, true);
                        target.Push((aim - center).normalized * attack.m_knockbackTarget);
                    }
                }
            }
        // The sound plays for every Fire, whether it was an area hit or aimed shots.
        SMisc.PlaySound(attack.Sound, center);
    }

    // Repairers give back hp to the nearest damaged cell in range.
    void Repair(CAttackDesc attack, float range)
    {
        // Repair shares m_lastFireTime with Fire, using the attack's cooldown.
        if (GVars.m_simuTimeD < m_lastFireTime + attack.m_cooldown)
            return;
        int2 best = int2.negative;
        float distMin = range * range;
        // The scan covers the square of offsets within range and keeps the closest damaged cell
        // strictly inside the circle, including the defense's own cell at offset 0. On a tie, the
        // first found wins, which is the lowest i and then the lowest j.
        for (int i = -(int)range; i <= range; i++)
            for (int j = -(int)range; j <= range; j++)
            {
                int2 c = PosCell + new int2(i, j);
                if (!SWorld.GridRect.Contains(c))
                    continue;
                CItemCell item = SWorld.Grid[c.x, c.y].GetContent();
                if (item != null && SWorld.Grid[c.x, c.y].m_contentHP < item.m_hpMax && i * i + j * j < distMin)
                {
                    distMin = i * i + j * j;
                    best = c;
                }
            }
        if (best == int2.negative)
            return;
        // The cooldown restarts only after a repair, so an idle repairer reacts at once to new
        // damage.
        m_lastFireTime = GVars.SimuTime;
        m_angleRad = Mathf.Atan2(best.y - PosCell.y, best.x - PosCell.x);
        CItemCell content = SWorld.Grid[best.x, best.y].GetContent();
        // The heal equals the attack damage, capped at the content's max; for example, hp 90 of
        // 100 healed by 25 becomes 100.
        SWorld.Grid[best.x, best.y].m_contentHP = (ushort)Mathf.Min(content.m_hpMax, SWorld.Grid[best.x, best.y].m_contentHP + attack.m_damage);
        SItems.AddLightningStrike((Vector2)PosCell + m_item.m_colRect.center, (Vector2)best + Vector2.one * 0.5f, SItems.LightningStrikeMode.Small);
    }

    // Angles in degrees; a reversed cell mirrors the arc about the vertical.
    bool IsAngleInArc(float angleDeg, bool reversed)
    {
        if (m_item.m_angleMaxDeg - m_item.m_angleMinDeg >= 360)
            return true;
        // A reversed cell mirrors the angle; an aim at 10° is tested as 170°.
        if (reversed)
            angleDeg = 180 - angleDeg;
        // Repeat maps the offset from the arc start into [0, 360), so arcs crossing 0° still work.
        // For example, min -45, max 45 and an angle of 350 give a = 35, which is inside.
        float a = Mathf.Repeat(angleDeg - m_item.m_angleMinDeg, 360);
        return a <= m_item.m_angleMaxDeg - m_item.m_angleMinDeg;
    }
}//class
