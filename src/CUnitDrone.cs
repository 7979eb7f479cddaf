/*
 * A gravity-free helper that steers each Update toward a bobbing point beside and above the
 * player. It teleports there when farther than TELEPORT_DIST and copies the player's looking
 * direction. When the cooldown allows, it zaps the nearest visible live monster, then runs base
 * Update for movement and collisions. Pushes are ignored, and it is removed on the first Update
 * after death, with no corpse delay.
 */
using UnityEngine;

// The player's drone (made by the drone items): it flies beside the player and, when it has an
// attack, zaps the nearest monster in range. Once destroyed it goes back to the inventory.
public class CUnitDrone : CUnit
{
    //----------------------------------------------------------------
    public new class CDesc : CUnit.CDesc
    {
        public CItem_Device m_itemDrone;
        public CAttackDesc  m_attackDesc;

        public CDesc(float speed, Vector2 size, int hpMax, CAttackDesc attackDesc, CItem itemDrone, CTile anim)
            : base(0, speed, size, hpMax, 0, "units_drones", anim)
        {
            m_attackDesc = attackDesc;
            m_itemDrone = itemDrone as CItem_Device;
        }
    }//class

    //----------------------------------------------------------------
    const float TELEPORT_DIST = 15f;

    internal CUnitDrone(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
        // The constructor records on the shared GVars when a drone last entered.
        GVars.m_droneLastTimeEnters = GVars.SimuTime;
    }
    public new CDesc UDesc => m_uDesc as CDesc;

    protected override float GetGravity()
    {
        return 0;
    }

    public override void Push(Vector2 force)
    {
    }

    protected override void OnDeath(CUnit attacker)
    {
        if (UDesc.m_itemDrone != null)
            SItems.AddToInventory(UDesc.m_itemDrone);
        base.OnDeath(attacker);
    }

    public override void OnDisplayWorld()
    {
        base.OnDisplayWorld();
        // The animation time is offset by 10·m_rand so several drones don't animate in step; the
        // sprite is flipped when looking left.
        CMesh<CMeshSprite>.Get("Units").DrawTile(m_uDesc.m_animStand, (Time.time + 10 * m_rand) * 10, PosCenter, m_lookingDirection.x < 0);
    }

    //----------------------------------------------------------------
    internal override bool Update()
    {
        if (!IsAlive())
            return false;
        CUnitPlayer player = G.m_player;
        // The goal sits one cell behind the player, opposite its facing, and 1.2 cells up, bobbing
        // ±0.2 on a sine at 2 radians per second.
        Vector2 goal = player.PosCenter + new Vector2(player.IsFacingRight() ? -1f : 1f, 1.2f + 0.2f * Mathf.Sin(GVars.SimuTime * 2 + 10 * m_rand));
        Vector2 delta = goal - PosCenter;
        // Beyond 15 cells (225 squared), the feet are placed so PosCenter lands exactly on the
        // goal, and speed is zeroed.
        if (delta.sqrMagnitude > TELEPORT_DIST * TELEPORT_DIST)
        {
            m_pos = goal - Vector2.up * (0.5f * m_uDesc.m_size.y);
            m_speed = Vector2.zero;
        }
        // Flies toward its place, braking when close.
        Vector2 wanted = Vector2.MoveTowards(Vector2.zero, delta * 3, m_uDesc.m_speedMax);
        // The speed change toward the wanted speed is limited to 20 cells per second per second.
        // It goes in as a force that base Update applies.
        m_forces += Vector2.MoveTowards(Vector2.zero, wanted - m_speed, 20 * G.m_simuDeltaTime);
        m_lookingDirection = player.GetLookingDirection();

        CAttackDesc attack = UDesc.m_attackDesc;
        if (attack != null && GVars.m_simuTimeD > m_lastFireTime + attack.m_cooldown)
        {
            CUnit target = null;
            float distMin = attack.m_range * attack.m_range;
            for (int i = 0; i < G.m_units.Count; i++)
            {
                CUnit u = G.m_units[i];
                // Any live monster in range with a clear line qualifies, aggressive or not.
                if (u is CUnitMonster && u.IsAlive() && (u.PosCenter - PosCenter).sqrMagnitude < distMin && SMiscCols.CheckCol_SegmentGround(PosCenter, u.PosCenter) == Vector2.zero)
                {
                    distMin = (u.PosCenter - PosCenter).sqrMagnitude;
                    target = u;
                }
            }
            if (target != null)
            {
                m_lastFireTime = GVars.SimuTime;
                m_lookingDirection = target.PosCenter - PosCenter;
                SItems.AddLightningStrike(PosCenter, target.PosCenter, SItems.LightningStrikeMode.Small);
                // Armor is subtracted with a floor of 1, as for the defenses.
                target.Damage(Mathf.Max(1f, attack.m_damage - target.GetArmor()), this, true);
                target.Push(m_lookingDirection.normalized * attack.m_knockbackTarget);
                SMisc.PlaySound(attack.Sound, PosCenter);
            }
        }
        // Base Update applies the steering force with zero gravity. Damage from UpdateLife can
        // kill the drone there, and it is then removed on the next frame.
        return base.Update();
    }
}//class
