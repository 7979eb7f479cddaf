/*
 * Boss that hovers above its position, trails fire particles and screams from time to time while
 * aggressive. It moves with strong horizontal forces that weaken in water, where it is also pulled
 * down. It attacks by burning the block it is stuck against, hurting defense units that touch it,
 * and firing bullets at its last attacker or the nearest visible defense unit. On death it sets
 * the kill flag and updates a stat from how many balrogs are alive.
 */
using UnityEngine;

public class CUnitBossBalrog : CUnitBoss {
    public class CDesc : CUnitBoss.CDesc {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot, Rect zoneHome, Rect zoneDetect, Rect zonePursuit) :
            base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot, zoneHome, zoneDetect, zonePursuit) { }
    }

    /// <summary>
    /// Holds the scream time plus a random delay, so screams come 20 to 30 s apart.
    /// </summary>
    private float m_lastScreamTime = 0f;

    internal CUnitBossBalrog(CUnitBossBalrog.CDesc uDesc, Vector2 pos)
        : base(uDesc, pos) { }

    /// <summary>
    /// One unit in front of the boss and 4 units up.
    /// </summary>
    public override Vector2 PosFire { get { return new Vector2(m_pos.x + (m_lookingDirection.x > 0 ? 1f : -1f), m_pos.y + 4f); } }

    protected override void OnDeath(CUnit attacker) {
        GVars.m_bossKilled_Balrog = true;
        base.OnDeath(attacker);
        // Runs after base.OnDeath. The value is 2 minus the number of balrogs for which IsAlive()
        // is true, e.g. 1 if one other is still alive.
        SDataSteam.SetStat("ach13_nb_demons_killed", 2 - G.m_units.FindAll(x => x is CUnitBossBalrog && x.IsAlive()).Count, true);
    }

    internal override bool Update() {
        if(IsAlive()) {
            // Particles spawn along a segment from the fire point in front to a smoke point
            // behind. The water test uses one random point on it, and emission uses another.
            Vector2 posFire = RectCol.center + new Vector2(m_lookingDirection.x > 0f ? 0.7f : -0.7f, 4f);
            Vector2 posSmoke = RectCol.center + new Vector2(m_lookingDirection.x > 0f ? -1f : 1f, 0f);
            Vector2 p = posFire + (posSmoke - posFire) * UnityEngine.Random.value;
            if(SWorld.Grid[(int)p.x, (int)p.y].m_water < 0.2f) {
                SParticles.monster_FireBalrog.EmitAtFrequency(posFire + (posSmoke - posFire) * UnityEngine.Random.value, 30);
            }
            if(m_isAggressive && GVars.SimuTime > m_lastScreamTime + 20f) {
                SAudio.Get("balrog", "Solo").Play(PosCenter);
                m_lastScreamTime = GVars.SimuTime + Random.Range(0f, 10f);
            }
        }
        return base.Update();
    }

    protected override void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha) {
        // Balrog floating
        float theta = 5f * (Time.time + 10f * GetRand());
        // Draws the boss 2.7 units up, bobbing by 0.05 while alive and held still once dead.
        pos += Vector2.up * (2.7f + 0.05f * Mathf.Cos(Mathf.PI * theta) * (IsAlive() ? 1 : 0));
        CMesh<CMeshSprite>.Get("Units").DrawTile(defaultAnim, (int)theta, pos, m_lookingDirection.x < 0f, 0f, 2, alpha);
    }

    protected override void UpdateMoveForces() {
        base.UpdateMoveForces();
        // Calm movement, or having no path direction, pushes 1.5 times harder, e.g. 75 times the
        // step time instead of 50.
        float speedRatio = m_isAggressive && m_pfDir != Vector2.zero ? 1f : 1.5f;
        if(m_pfDir.x > 0.05f && m_speed.x < m_uDesc.m_speedMax * (m_isInWater ? 0.67f : 1f)) {
            m_forces.x += 50 * G.m_simuDeltaTime * speedRatio;
        }
        else if(m_pfDir.x < -0.05f && m_speed.x > -m_uDesc.m_speedMax * (m_isInWater ? 0.67f : 1f)) {
            m_forces.x -= 50 * G.m_simuDeltaTime * speedRatio;
        }
        if(m_isInWater) m_forces.y -= 30 * G.m_simuDeltaTime * speedRatio;
    }

    protected override void AttackIFP(bool isNearTarget) {
        base.AttackIFP(isNearTarget);
        CAttackDesc aDesc = UDesc.m_attackDesc;
        // If the boss has stood still for 0.5 s against a block, it damages that cell with 15
        // times its attack damage.
        if(m_isAggressive && GVars.m_simuTimeD > m_lastFireTime + 0.2f && m_lastCollisionBlock != int2.negative && GVars.SimuTime > m_lastTimeMoved + 0.5f) {
            m_lastFireTime = GVars.SimuTime;
            float damage = aDesc.m_damage * 15;
            SSingleton<SWorld>.Inst.DoDamageToCell(m_lastCollisionBlock, (ushort)damage, 1, true);
        }
        if(m_isAggressive && GVars.m_simuTimeD > m_lastFireTime + 0.2f) {
            int2 posTarget = int2.negative;
            // The last attacker is picked first when it is in range, but the loop below replaces
            // it with any visible defense unit in range.
            if(m_lastDefenseAttacker != null && m_lastDefenseAttacker.IsAlive()) {
                if((m_lastDefenseAttacker.Pos - Pos).magnitude < aDesc.m_range)
                    posTarget = m_lastDefenseAttacker.PosCell;
            }
            bool hasAttacked = false;
            float distMin = float.MaxValue;
            for(int i = 0; i < G.m_units.Count; i++) {
                CUnitDefense uTarget = G.m_units[i] as CUnitDefense;
                if(uTarget != null && uTarget.IsAlive()) {
                    float dist = (uTarget.PosCenter - PosFire).sqrMagnitude;
                    // Every defense unit touching the boss, or within 1 unit of the fire point,
                    // takes 5 times the attack damage.
                    if(dist < 1f || RectCol.Overlaps(uTarget.RectCol)) {
                        uTarget.Damage(aDesc.m_damage * 5, this, true);
                        hasAttacked = true;
                    }
                    // Compares squared distances with the squared range, and counts a target as
                    // visible when the ground segment check returns Vector2.zero.
                    if(dist < distMin && dist < aDesc.m_range * aDesc.m_range && SMiscCols.CheckCol_SegmentGround(PosFire, uTarget.PosCenter) == Vector2.zero) {
                        distMin = dist;
                        posTarget = uTarget.PosCell;
                    }
                }
            }
            if(posTarget != int2.negative) {
                // Aims at the centre of the target cell.
                SSingleton<SBullets>.Inst.FireBullet(aDesc, this, PosFire, posTarget + Vector2.one * 0.5f);
                hasAttacked = true;
            }
            // The timer and sound reset only after an attack, so an idle boss tries again on the
            // next call.
            if(hasAttacked) {
                m_lastFireTime = GVars.SimuTime;
                SMisc.PlaySound(aDesc.Sound, PosCenter);
            }
        }
    }
}
