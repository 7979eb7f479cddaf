/*
 * Fish monster that gets hurt when out of water and moves by swimming forces in water or short
 * hops on land. Update stamps the real time whenever the fish is in water, and UpdateMoveForces
 * adds its own forces on top of the base monster's.
 */
using UnityEngine;

public class CUnitFish : CUnitMonster
{
    const float m_dpsOusideWater = 5f;
    float m_lastTimeInWater = 0;

    internal CUnitFish(CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
        m_lastTimeInWater = G.m_timeReal;
    }

    internal override bool Update()
    {
        if (IsAlive())
        {
            if (m_isInWater) m_lastTimeInWater = G.m_timeReal;
            // Once more than one second has passed since the last stamp, the fish takes 5 damage
            // and the stamp is reset, so damage repeats about once per second; out of water from
            // t=10, it is hit just after t=11, then t=12.
            if (G.m_timeReal > m_lastTimeInWater + 1f)
            {
                Damage(m_dpsOusideWater, null, true);
                m_lastTimeInWater = G.m_timeReal;
            }
        }

        return base.Update();
    }

    protected override void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha)
    {
        // The sprite flips when looking left and tilts by half the relative looking angle.
        CMesh<CMeshSprite>.Get("Units").DrawTile(defaultAnim, frame, pos, m_lookingDirection.x < 0, GetLookingAngleRelative() / 2f, 1f, alpha);
    }

    protected override void UpdateMoveForces()
    {
        base.UpdateMoveForces();
        float dt = G.m_simuDeltaTime;
        // gravity
        m_forces.y -= 10 * dt;
        if (m_isInWater)
        {
            // forces to move in the swimming speed
            float aggr = m_isAggressive && m_pfDir != Vector2.zero ? 1 : 0.7f;
            // Push only while speed is under the maximum; path components within 0.05 of zero are
            // ignored.
            if (m_pfDir.x > .05f && m_speed.x < m_uDesc.m_speedMax) m_forces.x += 50f * dt * aggr;
            else if (m_pfDir.x < -.05f && m_speed.x > -m_uDesc.m_speedMax) m_forces.x -= 50f * dt * aggr;

            if (m_pfDir.y > .05f && m_speed.y < m_uDesc.m_speedMax) m_forces.y += 20f * dt * aggr;
            else if (m_pfDir.y < -.05f && m_speed.y > -m_uDesc.m_speedMax) m_forces.y -= 20f * dt * aggr;
        }
        else if (m_onGround && G.m_timeReal > m_lastJumpTime + .5f)
        {
            // jump
            m_lastJumpTime = G.m_timeReal;
            m_forces.y += 8f;
            // A path x of exactly zero counts as left.
            m_forces.x += 2 * (((m_pfDir.x > 0) ? 1 : -1));
        }
    }

    public new class CDesc : CUnitMonster.CDesc
    {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor,
            CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot) :
            base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot)
        {
            m_goAwayIfNoPf = true;
            m_canDive = true;
        }
    }
}
