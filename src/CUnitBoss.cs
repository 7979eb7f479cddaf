/*
 * A monster bound to three zones from its descriptor. It wanders toward the center of its home
 * zone, starts chasing when its target shows up in the detection zone, and keeps chasing only
 * inside the pursuit zone. Its IsToRemove always answers false, and the last defense that hit it
 * is remembered so it can stay aggressive while being shot.
 */
using UnityEngine;

public class CUnitBoss : CUnitMonster
{
    //----------------------------------------------------------------
    public new class CDesc : CUnitMonster.CDesc
    {
        public Rect m_zoneHome;
        public Rect m_zoneDetect;
        public Rect m_zonePursuit;

        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot, Rect zoneHome, Rect zoneDetect, Rect zonePursuit)
            : base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot)
        {
            m_zoneHome = zoneHome;
            m_zoneDetect = zoneDetect;
            m_zonePursuit = zonePursuit;
        }
    }//class

    //----------------------------------------------------------------
    protected CUnitDefense m_lastDefenseAttacker;

    public CUnitBoss(CUnitBoss.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
    }
    public new CDesc UDesc => m_uDesc as CDesc;

    // A boss wakes up when its target enters its detection zone (or when it is hit) and stays
    // aggressive while the target is in its pursuit zone, or while a defense shoots at it.
    protected override void UpdateAggressive(CUnit target)
    {
        // The remembered defense keeps the boss aggressive only while that defense is alive and
        // stands in the pursuit zone.
        bool isDefenseAttacking = m_lastDefenseAttacker != null && m_lastDefenseAttacker.IsAlive() && UDesc.m_zonePursuit.Contains(m_lastDefenseAttacker.Pos);
        // The detection zone is needed only to start. Once aggressive, the boss stays so while the
        // target is in the pursuit zone, so a larger pursuit zone lets the boss keep chasing
        // beyond where it first noticed the target.
        bool isTargetIn = target != null && target.IsAlive() && UDesc.m_zonePursuit.Contains(target.Pos) && (m_isAggressive || UDesc.m_zoneDetect.Contains(target.Pos));
        m_isAggressive = isTargetIn || isDefenseAttacking;
    }

    protected override int2 GetWanderObjective()
    {
        // The wander objective is always the home zone's center converted to an int2, whatever the
        // boss's position.
        return new int2(UDesc.m_zoneHome.center);
    }

    protected override bool IsToRemove()
    {
        return false;
    }

    protected override void OnHit(CUnit attacker)
    {
        // Only defenses are remembered; hits from other attackers leave the previous defense in
        // place.
        if (attacker is CUnitDefense)
            m_lastDefenseAttacker = attacker as CUnitDefense;
        base.OnHit(attacker);
    }
}//class
