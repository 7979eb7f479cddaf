/*
 * Flying monster movement and the explosive firefly variant. Each simulation step adds lift that
 * depends on path direction, vertical speed and a flapping toggle. Water rules then let the bird
 * dive or surface, and a horizontal push is capped at m_speedMax. Calm birds that have a stand
 * animation also switch between flying and resting phases, tracked in m_flyDuration. The explosive
 * firefly takes damage equal to its hit points when set on fire, and on death damages the area
 * around it.
 */
using UnityEngine;

public class CUnitBird : CUnitMonster {
    public class CDesc : CUnitMonster.CDesc {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot) :
            base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot) { }
    }

    /// <summary>
    /// The sign gives the phase: positive counts flying time upward, negative counts resting time
    /// downward. It starts as a random whole number from 0 to 9, so birds are out of step.
    /// </summary>
    private float m_flyDuration = UnityEngine.Random.Range(0, 10);

    internal CUnitBird(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos) { }

    protected override void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha) {
        // Floating birds get a time-driven frame, offset by GetRand so they don't animate in sync.
        if(m_isInWater)
            frame = 5f * (Time.time + 10f * GetRand());
        CMesh<CMeshSprite>.Get("Units").DrawTile(defaultAnim, frame, pos, m_lookingDirection.x < 0f, 0f, 1f, alpha);
    }

    protected override void UpdateMoveForces() {
        base.UpdateMoveForces();
        // Example: path upward (58) while falling at -4 gives 58+5+20 = 83, then 96 or 70 after
        // the flap term.
        float moveUp = m_pfDir.y > 0f ? 58 : 42;
        moveUp += m_speed.y < 0f ? 5 : -5;
        moveUp += m_speed.y < -3f ? 20 : m_speed.y > 3f ? -20 : 0;
        // Switches every 0.1 s of simulation time, and m_rand shifts the phase for each unit.
        moveUp += (GVars.m_simuTimeD + 10 * m_rand) % 0.2f < 0.1f ? 13 : -13;
        m_forces.y += moveUp * G.m_simuDeltaTime;

        if(m_isInWater && m_pfDir.y < 0f && m_speed.y > -m_uDesc.m_speedMax && UDesc.m_canDive) {
            // Cancels the lift and adds 18 downward, so only divers sink, and only until they
            // reach the sink speed limit.
            m_forces.y += -moveUp * G.m_simuDeltaTime - 18 * G.m_simuDeltaTime;
        }
        else if(m_isInWater && m_pfDir.y > 0f && m_speed.y < m_uDesc.m_speedMax) {
            // Cancels the lift and pushes up by 60 only while the bird is not fully under water.
            m_forces.y += -moveUp * G.m_simuDeltaTime + (m_isUnderWater ? 0 : 60) * G.m_simuDeltaTime;
        }
        if(m_isFootInWater && !UDesc.m_canDive)
            m_forces.y += 10 * G.m_simuDeltaTime;
        if(m_pfDir.x > 0.05f && m_speed.x < m_uDesc.m_speedMax) {
            m_forces.x += 8 * G.m_simuDeltaTime;
        }
        else if(m_pfDir.x < -0.05f && m_speed.x > -m_uDesc.m_speedMax) {
            m_forces.x -= 8 * G.m_simuDeltaTime;
        }
        if(!m_isAggressive && m_uDesc.m_animStand != null) {
            // Mathf.Sign keeps the value growing away from zero in the current phase; a value of
            // zero counts as flying.
            m_flyDuration += G.m_simuDeltaTime * Mathf.Sign(m_flyDuration);
            if(m_flyDuration > 0f) {
                float alt = GetAltitude();
                if(alt < 2f || m_isInWater) {
                    m_forces.y += 10 * G.m_simuDeltaTime;
                }
                // After 6 s of flight and below altitude 6, lift is cleared unless the bird is
                // falling fast, and touching the ground starts the rest phase.
                if(m_flyDuration > 6f && alt < 6f && !m_isInWater) {
                    if(m_speed.y > -3f) m_forces.y = 0f;
                    if(m_onGround) m_flyDuration = -0.1f;
                }
            }
            else {
                // Resting replaces every force worked out above: a small horizontal drift and a
                // steady fall, until 8 s have passed.
                m_forces = new Vector2(Mathf.Clamp(m_forces.x, -1f, 1f), -10f);
                if(m_flyDuration < -8f) m_flyDuration = 0.1f;
            }
        }
    }

    protected override void OnFire() {
        base.OnFire();
        if(m_uDesc == GUnits.fireflyExplosive) { Damage(m_hp, null); }
    }

    protected override void OnDeath(CUnit attacker) {
        if(m_uDesc == GUnits.fireflyExplosive) {
            // Night spawns use radius 3 and half damage. Example: damage 10 by day hits blocks for
            // 20 and units for 10 in radius 5; by night it hits blocks for 10 and units for 5 in
            // radius 3.
            int size = m_isNightSpawn ? 3 : 5;
            float damage = UDesc.m_attackDesc.m_damage * (m_isNightSpawn ? 0.5f : 1f);
            SParticles.monster_ExplosiveFireflies.EmitNb(m_pos, 1);
            SWorld.DoDamageAOE(m_pos, size, (int)(damage * 2));
            SUnits.DoDamageAOE(
                PosCenter, size, damage, null,
                UDesc.m_attackDesc.m_knockbackTarget, false
                );
        }
        base.OnDeath(attacker);
    }
}
