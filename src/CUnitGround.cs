/*
 * Walking monster that moves toward its path direction, jumping over obstacles or out of water,
 * moving slower in water and diving when its description allows.
 */
using UnityEngine;

public class CUnitGround : CUnitMonster
{
    internal CUnitGround(CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
    }

    protected override void UpdateMoveForces()
    {
        base.UpdateMoveForces();
        if (IsAlive())
        {
            // Two jump cases: on ground with the target above (y over 0.6) or far sideways (|x|
            // over 1.5) after a 0.4 s cooldown, or feet in water with less than 0.2 water in the
            // grid cell at y+1, target above 0.3, after a 1.1 s cooldown.
            if (m_onGround && ((m_pfDir.y > .6f || Mathf.Abs(m_pfDir.x) > 1.5f) && G.m_timeReal > m_lastJumpTime + .4f)
                || (m_isFootInWater && SWorld.Grid[PosCell.x, PosCell.y + 1].m_water < .2f && m_pfDir.y>.3f && G.m_timeReal > m_lastJumpTime + 1.1f))
            {
                // jump
                m_lastJumpTime = G.m_timeReal;
                // Vertical impulse is 8 plus 8 per unit of path y, capped at 5; path y of 1 gives
                // 16, the cap gives 48.
                m_forces.y += 8f + Mathf.Min(5f, m_pfDir.y) * 8f;
                // Sideways kick is 1 for a near target, 5 when |x| reaches 1.5.
                m_forces.x += Mathf.Sign(m_pfDir.x) * (Mathf.Min(3f, Mathf.Abs(m_pfDir.x)) < 1.5f ? 1 : 5);
            }
            float aggr = m_isAggressive && m_pfDir != Vector2.zero ? 1 : 0.7f;
            if (m_pfDir.x > .05f)
            {
                // In water the speed cap drops to 67% of the maximum.
                if (m_speed.x < m_uDesc.m_speedMax * (m_isInWater ? 0.67f : 1)) m_forces.x += 50f * G.m_simuDeltaTime * aggr;
            }
            else if (m_pfDir.x < -.05f)
            {
                if (m_speed.x > -m_uDesc.m_speedMax * (m_isInWater ? 0.67f : 1)) m_forces.x -= 50f * G.m_simuDeltaTime * aggr;
            }
            if (m_isInWater && m_pfDir.y < 0 && m_speed.y > -m_uDesc.m_speedMax && UDesc.m_canDive)
            {
                m_forces.y -= 30f * G.m_simuDeltaTime;
            }
        }
    }

    public new class CDesc : CUnitMonster.CDesc
    {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor,
            CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot) :
            base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot)
        {
            m_canDive = true;
        }
    }
}
