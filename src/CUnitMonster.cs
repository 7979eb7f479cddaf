/*
 * Runs a hostile unit every simulation step. It picks a target: the unit given to SetTarget while
 * that unit lives, otherwise the player. It turns aggressive when the player comes near or when it
 * is hit, and passes that state to nearby monsters that share its description. It then either
 * chases the target through pathfinding or wanders toward random cells nearby. Update keeps a
 * fixed order: aggressiveness, then move direction, then subclass forces, facing, attack or
 * digging, and the removal check before base.Update. The nested CDesc holds the attack, the loot
 * and the pathfinding options that all of these steps read through UDesc.
 */
using UnityEngine;

public class CUnitMonster : CUnitPF
{
    //----------------------------------------------------------------
    public new class CDesc : CUnitPF.CDesc
    {
        public CAttackDesc  m_attackDesc;
        public CStack[]     m_loot;
        public bool         m_canDive;
        public bool         m_goAwayIfNoPf;
        /// <summary>
        /// Controls how often Wander picks a new objective: the wait is m_pfPeriod * (1 + m_rand).
        /// With the default 4 and an m_rand of 0.5, that gives a new objective every 6 units of
        /// simulation time.
        /// </summary>
        public float        m_pfPeriod = 4f;

        /// <summary>
        /// The base description receives the texture and the five animations taken from tiles.
        /// m_canDive and m_goAwayIfNoPf stay false unless an object initializer sets them.
        /// </summary>
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot)
            : base(tier, speed, size, hpMax, armor, tiles.m_texture, tiles.m_stand, tiles.m_run, tiles.m_jump, tiles.m_fight, tiles.m_dead)
        {
            // Read by Update for the near-target range and by AttackIFP for cooldown, damage,
            // bullets and knockback, so it must not be null.
            m_attackDesc = attackDesc;
            m_loot = loot;
        }
    }//class

    //----------------------------------------------------------------
    const float DETECT_DIST = 5f;
    /// <summary>
    /// Compared as a squared distance (100), as are the other distance tests in this class.
    /// </summary>
    const float PROPAGATE_DIST = 10f;
    /// <summary>
    /// IsToRemove lets a monster with m_goAwayIfNoPf go once more than this much simulation time
    /// has passed since m_pfLastSuccessTime.
    /// </summary>
    const float GO_AWAY_DELAY = 10f;

    protected bool  m_isAggressive;
    protected bool  m_isNightSpawn;
    protected bool  m_isWalkingOnWalls;
    protected float m_lastJumpTime;

    /// <summary>
    /// Optional. GetTarget ignores it once it is null or dead and falls back to the player.
    /// </summary>
    CUnit   m_target;
    int2    m_wanderObjective = int2.negative;
    /// <summary>
    /// float.MinValue makes the first Wander call pick an objective at once, because any simulation
    /// time exceeds MinValue plus the period.
    /// </summary>
    float   m_wanderTime = float.MinValue;

    //----------------------------------------------------------------
    public CUnitMonster(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
    }
    /// <summary>
    /// Null when the unit was built with a description of another type. Update and AttackIFP
    /// dereference it, so monsters must be created with a CUnitMonster.CDesc.
    /// </summary>
    public new CDesc UDesc => m_uDesc as CDesc;

    public bool IsAggressive() { return m_isAggressive; }
    public bool IsNightSpawn() { return m_isNightSpawn; }
    public void SetNightSpawn(bool nightSpawn) { m_isNightSpawn = nightSpawn; }
    public void SetTarget(CUnit target) { m_target = target; }

    // The monsters of the same kind around share the aggression.
    public void SetAggressiveAndPropagate(bool aggressive)
    {
        m_isAggressive = aggressive;
        // Passing false calms only this monster. Neighbours keep their state.
        if (!aggressive)
            return;
        // Propagation is a single step: neighbours get the flag set directly instead of through
        // this method, so aggression never chains beyond 10 of the monster that triggered it.
        for (int i = 0; i < G.m_units.Count; i++)
        {
            CUnitMonster monster = G.m_units[i] as CUnitMonster;
            // "Same kind" means the same description object, compared by reference.
            if (monster != null && monster != this && monster.IsAlive() && monster.m_uDesc == m_uDesc && (monster.PosCenter - PosCenter).sqrMagnitude < PROPAGATE_DIST * PROPAGATE_DIST)
                monster.m_isAggressive = true;
        }
    }

    protected CUnit GetTarget()
    {
        return m_target != null && m_target.IsAlive() ? m_target : G.m_player;
    }

    //----------------------------------------------------------------
    internal override bool Update()
    {
        if (IsAlive())
        {
            CUnit target = GetTarget();
            UpdateAggressive(target);
            // Only CUnitWall subclasses can walk on walls, and while they do GetGravity returns 0.
            m_isWalkingOnWalls = this is CUnitWall && IsWallAround();

            // An aggressive monster whose target is dead or missing falls back to wandering.
            if (m_isAggressive && target != null && target.IsAlive())
                Chase(target);
            else
                Wander();

            if (CanMove())
                UpdateMoveForces();

            // In reach means center distance below attack range plus half the width. For example,
            // range 1 and width 2 give a reach of 2, tested as squared distance < 4. An invincible
            // player is never in reach.
            bool isNearTarget = m_isAggressive && target != null && target.IsAlive() && !(target == G.m_player && G.m_player.IsInvinsible())
                && (target.PosCenter - PosCenter).sqrMagnitude < Mathf.Pow(UDesc.m_attackDesc.m_range + 0.5f * m_uDesc.m_size.x, 2);
            // An aggressive monster faces a target within 10 even out of reach. Otherwise it faces
            // its velocity, but only above 0.1 speed, so a nearly stopped unit keeps its last
            // facing.
            if (isNearTarget || (m_isAggressive && target != null && (target.PosCenter - PosCenter).sqrMagnitude < 100))
                m_lookingDirection = target.PosCenter - PosCenter;
            else if (m_speed.sqrMagnitude > 0.01f)
                m_lookingDirection = m_speed;
            AttackIFP(isNearTarget);

            // A removed monster returns false early and skips base.Update for this step. Dead
            // monsters skip the whole block and only run base.Update.
            if (IsToRemove())
                return false;
        }
        return base.Update();
    }

    protected virtual void UpdateAggressive(CUnit target)
    {
        // Only the player triggers detection, never a target set through SetTarget, and only
        // within 5.
        if (!m_isAggressive && target != null && target == G.m_player && target.IsAlive() && (target.PosCenter - PosCenter).sqrMagnitude < DETECT_DIST * DETECT_DIST)
            SetAggressiveAndPropagate(true);
    }

    protected virtual bool IsToRemove()
    {
        // Far from the view: the monster goes away (wall and sea monsters too when they can't reach).
        Vector2 d = G.m_distMonstersSpawn * 2;
        // The keep area is the camera rectangle grown on each side by twice m_distMonstersSpawn.
        // For example, a camera from (0,0) to (40,20) with m_distMonstersSpawn (10,5) keeps x from
        // -20 to 60 and y from -10 to 30.
        Rect keep = new Rect(G.m_camMin.x - d.x, G.m_camMin.y - d.y, G.m_camMax.x - G.m_camMin.x + 2 * d.x, G.m_camMax.y - G.m_camMin.y + 2 * d.y);
        if (!keep.Contains(m_pos))
            return true;
        Rect view = new Rect(G.m_camMin.x - 1, G.m_camMin.y - 1, G.m_camMax.x - G.m_camMin.x + 2, G.m_camMax.y - G.m_camMin.y + 2);
        // The view is the camera rectangle plus one cell of margin. A monster leaves inside the
        // keep area only if it is out of view, has m_goAwayIfNoPf set, and has found no path for
        // GO_AWAY_DELAY.
        return UDesc.m_goAwayIfNoPf && !view.Overlaps(RectCol) && GVars.m_simuTimeD > m_pfLastSuccessTime + GO_AWAY_DELAY;
    }

    void Chase(CUnit target)
    {
        Vector2 delta = target.PosCenter - PosCenter;
        // A path toward the target's cell is requested on every step.
        ComputePathfinding(new int2(target.PosCenter));
        // Close to the target or without a path, it goes straight to it.
        if (delta.sqrMagnitude < 4)
            m_pfDir = delta;
        else if (m_pfPath.Count == 0)
            m_pfDir = delta.normalized;
    }

    protected virtual int2 GetWanderObjective()
    {
        // Unity's integer Random.Range excludes its maximum, so the offset is -8..8 cells in x and
        // -3..3 in y.
        return PosCell + new int2(Random.Range(-8, 9), Random.Range(-3, 4));
    }

    void Wander()
    {
        if (GVars.m_simuTimeD > m_wanderTime + UDesc.m_pfPeriod * (1 + m_rand))
        {
            m_wanderTime = GVars.SimuTime;
            m_wanderObjective = GetWanderObjective();
        }
        ComputePathfinding(m_wanderObjective);
        // Unlike Chase, a wanderer with no path stands still instead of heading straight at its
        // objective.
        if (m_pfPath.Count == 0)
            m_pfDir = Vector2.zero;
    }

    bool IsWallAround()
    {
        int2 c = PosCell;
        // True when the monster's own cell has a background surface or backwall, or when the cell
        // to its left, its right or at y + 1 holds a block.
        return SWorld.Grid[c.x, c.y].HasBgSurfaceOrBackwall() || SWorld.Grid[c.x - 1, c.y].IsContentBlock() || SWorld.Grid[c.x + 1, c.y].IsContentBlock()
            || SWorld.Grid[c.x, c.y + 1].IsContentBlock();
    }

    protected override float GetGravity()
    {
        return m_isWalkingOnWalls && IsAlive() ? 0 : base.GetGravity();
    }

    // Height above the ground (or water) under the monster, 20 at most.
    protected float GetAltitude()
    {
        int x = (int)m_pos.x;
        // The scan goes down from the monster's row, at most 20 rows and never below row 1. It
        // returns the gap to the top of the first solid or watery cell. Example: at y 10.4 with a
        // solid row 7, it checks rows 9, 8 and 7, then returns 10.4 - 8 = 2.4.
        for (int y = (int)m_pos.y; y > 1 && y > m_pos.y - 20; y--)
        {
            if (!SWorld.Grid[x, y - 1].IsPassable() || SWorld.Grid[x, y - 1].m_water > 0.5f)
                return m_pos.y - y;
        }
        return 20;
    }

    //----------------------------------------------------------------
    protected virtual void UpdateMoveForces()
    {
    }

    protected virtual void OnFire()
    {
    }

    // Attacks the target when it is in range, else digs the block that stops the path.
    protected virtual void AttackIFP(bool isNearTarget)
    {
        CAttackDesc attack = UDesc.m_attackDesc;
        // One cooldown covers both attacking and digging, and a calm monster does neither.
        if (!m_isAggressive || GVars.m_simuTimeD < m_lastFireTime + attack.m_cooldown)
            return;
        if (isNearTarget)
        {
            CUnit target = GetTarget();
            m_lastFireTime = GVars.SimuTime;
            Vector2 dir = (target.PosCenter - PosCenter).normalized;
            // At least one hit or bullet is made, even when m_nbAttacks is 0.
            for (int i = 0; i < Mathf.Max(1, attack.m_nbAttacks); i++)
            {
                if (attack.m_bulletDesc != null)
                    SSingleton<SBullets>.Inst.FireBullet(attack, this, PosFire, target.PosCenter);
                else if (target.IsAlive())
                {
                    // Armor can reduce a melee hit to no less than 1. For example, damage 10
                    // against armor 12 deals 1.
                    target.Damage(Mathf.Max(1f, attack.m_damage - target.GetArmor()), this, !(target is CUnitPlayer));
                    target.Push(dir * attack.m_knockbackTarget);
                }
            }
            // The recoil pushes the monster away from the target, along -dir.
            if (attack.m_knockbackOwn != 0)
                Push(dir * -attack.m_knockbackOwn);
            SMisc.PlaySound(attack.Sound, PosCenter);
            OnFire();
        }
        else if (m_pfPathBlockedCenter != Vector2.zero && (m_pfPathBlockedCenter - PosCenter).sqrMagnitude < Mathf.Pow(attack.m_range + 1, 2))
        {
            m_lastFireTime = GVars.SimuTime;
            SSingleton<SWorld>.Inst.DoDamageToCell(new int2(m_pfPathBlockedCenter), (ushort)(attack.m_damage * Mathf.Max(1, attack.m_nbAttacks)), 1);
        }
    }

    protected override void OnHit(CUnit attacker)
    {
        // Any attacker, not only the player, makes the monster and its same-kind neighbours
        // aggressive.
        if (attacker != null)
            SetAggressiveAndPropagate(true);
        base.OnHit(attacker);
    }

    protected override void OnDeath(CUnit attacker)
    {
        if (attacker != null && !(this is CUnitBoss))
        {
            // Removing before adding keeps this description from being listed twice when the same
            // kind is killed again. Bosses and kills with no attacker are not recorded.
            G.m_unitsAlreadyKilled.Remove(m_uDesc);
            G.m_unitsAlreadyKilled.Add(m_uDesc);
        }
        if (attacker is CUnitDrone)
            SSingleton<SShipAI>.Inst.OnMonsterKilledByDrone();

        // Night monsters drop flesh, the others their loot.
        if (m_isNightSpawn)
        {
            // Difficulty is clamped to 0..3 so it always indexes the frequency table. A night
            // spawn never drops its description's loot.
            if (Random.value < SUnits.m_nightDropFrequencyByDifficulty[Mathf.Clamp(GVars.m_difficulty, 0, 3)])
                SItems.CreatePickup(SUnits.m_nightDropItems[Random.Range(0, SUnits.m_nightDropItems.Length)], 1, PosCenter);
        }
        else if (UDesc.m_loot != null)
        {
            // Each loot entry is rolled on its own, so one death can drop several entries or none.
            for (int i = 0; i < UDesc.m_loot.Length; i++)
                if (Random.value < UDesc.m_loot[i].m_probability)
                    SItems.CreatePickup(UDesc.m_loot[i].m_item, UDesc.m_loot[i].m_nb, PosCenter);
        }
        base.OnDeath(attacker);
    }

    //----------------------------------------------------------------
    // The dead fade out during the last second before being removed.
    public void Draw(Vector2 pos, CTile anim, float time)
    {
        // Alpha is deathTime + 3 - now, clamped. It stays 1 for the first two units after death,
        // then falls, for example to 0.5 at 2.5 after death.
        float alpha = IsAlive() ? 1 : Mathf.Clamp01(m_deathTime + 3 - GVars.SimuTime);
        // Dead monsters are drawn at animation time 0, which freezes their animation.
        DrawMonster(pos, anim, IsAlive() ? time : 0, alpha);
    }

    protected virtual void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha)
    {
        // The sprite is mirrored while the monster looks toward negative x.
        CMesh<CMeshSprite>.Get("Units").DrawTile(defaultAnim, frame, pos, m_lookingDirection.x < 0, 0, 1, alpha);
    }
}//class
