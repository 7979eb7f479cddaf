/*
 * Base for every moving creature, holding position, speed, hp and water and fire state, and
 * advancing them once per simulation frame in Update. Subclasses add one-frame speed changes to
 * m_forces or m_forcesPush before base Update runs. Update then applies gravity, drag and
 * friction, clamps speed, moves the box through the grid in small X-then-Y steps, and refreshes
 * the water and ground flags. Damage lowers hp and leads to OnHit or OnDeath. The nested CDesc is
 * the per-kind description each unit reads its size, speed, hp and animations from.
 */
using System;
using UnityEngine;
using SpaceCraft;

public class CUnit
{
    //----------------------------------------------------------------
    public class CDesc
    {
        public string   m_codeName;
        public string   m_locTextId;
        public byte     m_id;
        public float    m_speedMax;
        public Vector2  m_size;
        public int      m_hpMax;
        public int      m_armor;
        public float    m_regenSpeed;
        public bool     m_skipColsOnPlatforms;
        public Color24  m_emitLight;
        public CTile    m_animStand;
        public CTile    m_animRun;
        public CTile    m_animJump;
        public CTile    m_animFight;
        public CTile    m_animDead;

        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, string texture = null, CTile animStand = null, CTile animRun = null, CTile animJump = null, CTile animFight = null, CTile animDead = null)
        {
            m_speedMax = speed;
            m_size = size;
            m_hpMax = hpMax;
            m_armor = armor;
            m_animStand = animStand;
            m_animRun = animRun;
            m_animJump = animJump;
            m_animFight = animFight;
            m_animDead = animDead;
            // Animations are set before, the overrides read them.
            if (texture != null)
                LoadSprites(texture);
        }

        // Descriptors are nested in the unit class they describe (CUnitBird.CDesc builds a CUnitBird).
        public Type GetUnitClass()
        {
            // DeclaringType is null for a descriptor that is not nested; CUnitDrone.CDesc, for
            // example, gives typeof(CUnitDrone).
            return GetType().DeclaringType;
        }

        protected virtual void LoadSprites(string texture)
        {
            // LoadTileSprites skips null tiles, so a kind may leave any of the five animations
            // unset.
            LoadTileSprites(m_animStand, texture);
            LoadTileSprites(m_animRun, texture);
            LoadTileSprites(m_animJump, texture);
            LoadTileSprites(m_animFight, texture);
            LoadTileSprites(m_animDead, texture);
        }

        protected void LoadTileSprites(CTile tile, string texture)
        {
            if (tile != null)
                tile.CreateSprite(texture);
        }
    }//class

    //----------------------------------------------------------------
    // Physics, in cells and seconds. Forces are speed changes added by the subclasses for one frame.
    public const float GRAVITY = 50f;
    /// <summary>
    /// At zero, gravity is turned off entirely while the center is in water, and only water drag
    /// slows vertical speed.
    /// </summary>
    const float GRAVITY_WATER_MULT = 0f;
    const float DRAG_WATER = 3f;
    const float FRICTION_GROUND = 40f;
    const float FRICTION_AIR = 2f;
    const float DRAG_AIR = 1.5f;
    /// <summary>
    /// The cap applies to each axis separately, so diagonal speed can reach about 42 (30·√2).
    /// </summary>
    const float SPEED_LIMIT = 30f;
    /// <summary>
    /// This is the number of seconds a full air reserve of 1 lasts under water, since air drops by
    /// dt/20 each frame.
    /// </summary>
    const float AIR_DURATION = 20f;
    const float DROWN_HIT_DAMAGE = 5f;
    const float CORPSE_DURATION = 3f;

    public int m_id;
    protected CUnit.CDesc m_uDesc;
    protected Vector2 m_pos;
    protected Vector2 m_speed;
    protected Vector2 m_forces;
    protected Vector2 m_forcesPush;
    protected Vector2 m_lookingDirection = Vector2.right;
    protected float m_lookingAngleRad;
    protected float m_hp;
    /// <summary>
    /// A random value in [0,1] drawn at creation; the drone uses it as a phase offset for its
    /// animation time and its bobbing.
    /// </summary>
    protected float m_rand;
    protected bool m_onGround;
    protected bool m_isInWater;
    protected bool m_isUnderWater;
    protected bool m_isFootInWater;
    protected float m_lastTimeOnGroundOnWater;
    protected float m_lastFireTime = float.MinValue;
    /// <summary>
    /// Cleared at the start of every Update. It then holds the last cell that blocked a move this
    /// frame, or int2.negative if none did.
    /// </summary>
    protected int2 m_lastCollisionBlock = int2.negative;
    protected float m_lastTimeMoved;
    protected float m_deathTime = float.MinValue;
    protected bool m_isActivated;

    float m_air = 1f;
    float m_burnStartTime = float.MinValue;
    float m_lastBurnHitTime = float.MinValue;
    float m_lastDrownHitTime = float.MinValue;

    //----------------------------------------------------------------
    public CUnit(CUnit.CDesc uDesc, Vector2 pos)
    {
        m_uDesc = uDesc;
        m_pos = pos;
        m_rand = UnityEngine.Random.value;
        // GetHpMax is virtual and runs before any subclass constructor body. CUnitDefense
        // therefore starts from its descriptor's hp, because its m_item is still null here.
        m_hp = GetHpMax();
        m_lastTimeMoved = GVars.SimuTime;
    }

    //----------------------------------------------------------------
    public CUnit.CDesc UDesc => m_uDesc;
    // Pos is the middle of the feet, the collision box goes up from it.
    public Vector2 Pos { get { return m_pos; } set { m_pos = value; } }
    /// <summary>
    /// With the feet at (10, 5) and a size of (1, 2), the center is (10, 6).
    /// </summary>
    public Vector2 PosCenter => m_pos + Vector2.up * (0.5f * m_uDesc.m_size.y);
    public int2 PosCell => new int2((int)m_pos.x, (int)m_pos.y);
    public virtual Vector2 PosFire => PosCenter;
    /// <summary>
    /// In the same example, the box spans x 9.5 to 10.5 and y 5 to 7.
    /// </summary>
    public Rect RectCol => new Rect(m_pos.x - 0.5f * m_uDesc.m_size.x, m_pos.y, m_uDesc.m_size.x, m_uDesc.m_size.y);

    public bool IsAlive() { return m_hp > 0; }
    public virtual bool CanMove() { return true; }
    public float GetHp() { return m_hp; }
    public virtual float GetHpMax() { return m_uDesc.m_hpMax; }
    public void SetHp(float hp) { m_hp = hp; }
    /// <summary>
    /// Healing is capped at GetHpMax, and the ushort parameter keeps the amount non-negative.
    /// </summary>
    public void AddHp(ushort hp) { m_hp = Mathf.Min(GetHpMax(), m_hp + hp); }
    public float GetAir() { return m_air; }
    public void SetAir(float air) { m_air = air; }
    public virtual float GetArmor() { return m_uDesc.m_armor; }
    public float GetLastFireTime() { return m_lastFireTime; }
    public Vector2 GetSpeed() { return m_speed; }
    public bool IsInWater() { return m_isInWater; }
    public bool IsOnGround() { return m_onGround; }
    public float GetRand() { return m_rand; }
    public Vector2 GetLookingDirection() { return m_lookingDirection; }

    // Angle of the looking direction from the side the unit faces, for sprites drawn flipped when facing left.
    public float GetLookingAngleRelative()
    {
        // Looking at (-1, 1) gives -Atan2(1, 1) = -π/4, the mirror of the +π/4 that (1, 1) gives.
        return m_lookingDirection.x >= 0 ? Mathf.Atan2(m_lookingDirection.y, m_lookingDirection.x) : -Mathf.Atan2(m_lookingDirection.y, -m_lookingDirection.x);
    }

    public bool IsBurning()
    {
        // Burning lasts BURN_DURATION after the last ignition; with a start of float.MinValue, the
        // sum stays far in the past, so the unit is not burning.
        return GVars.m_simuTimeD < m_burnStartTime + SUnits.BURN_DURATION;
    }
    public void SetBurning()
    {
        // The call is ignored while the center is in water, so a submerged unit can't catch fire.
        if (!m_isInWater)
            m_burnStartTime = GVars.SimuTime;
    }

    public void OnActivate()
    {
        m_isActivated = true;
    }

    public void OnDisplayHud(SScreen screen)
    {
        // Units show their state in the world (bars are drawn by SScreenHudWorld), nothing on the hud.
    }

    public virtual void OnDisplayWorld()
    {
        if (IsAlive() && IsBurning())
            SParticles.common_Fire.EmitAtFrequency(PosCenter, 20);
    }

    //----------------------------------------------------------------
    public virtual void Damage(float damage, CUnit attacker = null, bool showDamage = false)
    {
        // Hits on a dead unit return early, so further hits on a corpse don't call OnDeath again.
        if (!IsAlive())
            return;
        m_hp -= damage;
        // The cast truncates, so 4.9 damage shows as "4" while the full 4.9 is subtracted.
        if (showDamage)
            SSingletonScreen<SScreenHudWorld>.Inst.AddPopText(((int)damage).ToString(), new Vector2(PosCenter.x, RectCol.yMax), this is CUnitPlayer ? SScreenHudWorld.PopTextType.DamageOnPlayer : SScreenHudWorld.PopTextType.DamageOnMonsters);
        if (m_hp <= 0)
        {
            m_hp = 0;
            OnDeath(attacker);
        }
        else
            OnHit(attacker);
    }

    public virtual void Push(Vector2 force)
    {
        // Pushes add up until the next Update adds them to speed and clears them.
        m_forcesPush += force;
    }

    protected virtual void OnHit(CUnit attacker)
    {
    }

    protected virtual void OnDeath(CUnit attacker)
    {
        // Clearing the burn start stops fire particles and burn damage on the corpse.
        m_deathTime = GVars.SimuTime;
        m_burnStartTime = float.MinValue;
    }

    protected virtual float GetGravity()
    {
        return GRAVITY;
    }

    //----------------------------------------------------------------
    // Returns false when the unit is to be removed.
    internal virtual bool Update()
    {
        float dt = G.m_simuDeltaTime;
        // Only living units run UpdateLife. A dead non-player unit returns false once
        // CORPSE_DURATION seconds have passed since its death, while a dead player is kept and
        // still moves.
        if (IsAlive())
            UpdateLife(dt);
        else if (!(this is CUnitPlayer) && GVars.m_simuTimeD > m_deathTime + CORPSE_DURATION)
            return false;

        //--- Forces
        m_forces.y -= GetGravity() * (m_isInWater ? GRAVITY_WATER_MULT : 1f) * dt;
        // isPushedX is read before the forces are cleared and looks only at m_forces. A subclass's
        // horizontal force therefore suppresses friction this frame, while a knockback in
        // m_forcesPush is still slowed by it.
        bool isPushedX = m_forces.x != 0;
        m_speed += m_forces + m_forcesPush;
        m_forces = Vector2.zero;
        m_forcesPush = Vector2.zero;

        // In water, both axes lose DRAG_WATER·dt of their speed. The factor is floored at zero, so
        // a frame longer than 1/3 s stops the unit instead of reversing it.
        if (m_isInWater)
            m_speed *= Mathf.Max(0, 1f - DRAG_WATER * dt);
        else
        {
            // At dt 0.02, vertical speed keeps 97% per frame. Horizontal speed instead moves
            // linearly toward zero by friction.
            m_speed.y *= 1f - DRAG_AIR * dt;
            if (!isPushedX || !IsAlive())
                m_speed.x = Mathf.MoveTowards(m_speed.x, 0, (m_onGround ? FRICTION_GROUND : FRICTION_AIR) * dt);
        }
        m_speed.x = Mathf.Clamp(m_speed.x, -SPEED_LIMIT, SPEED_LIMIT);
        m_speed.y = Mathf.Clamp(m_speed.y, -SPEED_LIMIT, SPEED_LIMIT);

        //--- Move with collisions, in steps shorter than half a cell
        Vector2 oldPos = m_pos;
        m_lastCollisionBlock = int2.negative;
        Vector2 move = m_speed * dt;
        // Each step moves at most 0.4 cell per axis. For example, move.x of 1.0 gives 1 + (int)2.5
        // = 3 steps of about 0.33 each.
        int nbSteps = 1 + (int)(Mathf.Max(Mathf.Abs(move.x), Mathf.Abs(move.y)) / 0.4f);
        for (int i = 0; i < nbSteps; i++)
        {
            // X is resolved before Y within each step, so the vertical test scans the columns at
            // the x just reached.
            MoveX(move.x / nbSteps);
            MoveY(move.y / nbSteps);
        }
        // The clamp keeps a margin from the grid edges; the top bound subtracts the unit's height
        // so the whole box stays inside.
        m_pos.x = Mathf.Clamp(m_pos.x, 2, G.m_gs.x - 3);
        m_pos.y = Mathf.Clamp(m_pos.y, 2, G.m_gs.y - 1 - m_uDesc.m_size.y);
        // A squared distance of 0.0001 is 0.01 cell, so smaller drifts don't refresh
        // m_lastTimeMoved.
        if ((m_pos - oldPos).sqrMagnitude > 0.0001f)
            m_lastTimeMoved = GVars.SimuTime;

        // The flags set here are read by the next frame's Update and UpdateLife, so water and
        // ground state trail the position by one frame.
        UpdateStates();
        return true;
    }

    void UpdateStates()
    {
        SWorld world = SSingleton<SWorld>.Inst;
        // Three probes: just above the feet, at the center, and at 90% of the height. The center
        // probe decides drag, gravity and fire; the head probe decides drowning.
        m_isFootInWater = world.IsInWater(m_pos + Vector2.up * 0.05f);
        m_isInWater = world.IsInWater(PosCenter);
        m_isUnderWater = world.IsInWater(m_pos + Vector2.up * (0.9f * m_uDesc.m_size.y));

        m_onGround = false;
        // A unit is grounded only when it is not rising and its feet lie within 0.01 above a row
        // line, where MoveY snaps them. The row below is then checked under the box's width shrunk
        // by 0.01 on each side; at x 10 with width 1, that means columns 9 and 10.
        if (m_speed.y <= 0 && m_pos.y - Mathf.FloorToInt(m_pos.y) < 0.01f)
        {
            int y = Mathf.RoundToInt(m_pos.y) - 1;
            int x1 = (int)(m_pos.x + 0.5f * m_uDesc.m_size.x - 0.01f);
            for (int x = (int)(m_pos.x - 0.5f * m_uDesc.m_size.x + 0.01f); x <= x1; x++)
                if (IsFloor(x, y))
                    m_onGround = true;
        }
        if (m_onGround || m_isInWater)
            m_lastTimeOnGroundOnWater = GVars.SimuTime;
    }

    // Outside the grid counts as solid.
    bool IsSolid(int x, int y)
    {
        return x < 0 || y < 0 || x >= G.m_gs.x || y >= G.m_gs.y || !SWorld.Grid[x, y].IsPassable();
    }

    bool IsFloor(int x, int y)
    {
        // Platforms count as floor unless the kind skips them, but they are never solid. They
        // therefore stop only downward motion in MoveY, while sideways and upward moves pass
        // through them.
        return IsSolid(x, y) || (!m_uDesc.m_skipColsOnPlatforms && SWorld.Grid[x, y].IsContentBlockOrPlat());
    }

    void MoveX(float dx)
    {
        if (dx == 0)
            return;
        float half = 0.5f * m_uDesc.m_size.x;
        float newX = m_pos.x + dx;
        // cx is the column the leading edge will reach. For example, x 10.3 with half 0.5 and dx
        // +0.3 gives newX 10.6 and cx = (int)11.1 = 11.
        int cx = dx > 0 ? (int)(newX + half) : (int)(newX - half);
        // Only a column newly entered by the leading side can block.
        if (dx > 0 ? cx >= m_pos.x + half : cx + 1 <= m_pos.x - half)
        {
            // The rows spanned by the box are shrunk by 0.01 at each end, so a box resting exactly
            // on a row line doesn't test the row beyond it.
            int y1 = (int)(m_pos.y + m_uDesc.m_size.y - 0.01f);
            for (int y = (int)(m_pos.y + 0.01f); y <= y1; y++)
                if (IsSolid(cx, y))
                {
                    // The box snaps 0.001 short of the blocking column; with cx 11 and half 0.5, x
                    // becomes 10.499, and the collision also stops horizontal speed.
                    newX = dx > 0 ? cx - half - 0.001f : cx + 1 + half + 0.001f;
                    m_speed.x = 0;
                    m_lastCollisionBlock = new int2(cx, y);
                    break;
                }
        }
        m_pos.x = newX;
    }

    void MoveY(float dy)
    {
        if (dy == 0)
            return;
        float half = 0.5f * m_uDesc.m_size.x;
        int x0 = (int)(m_pos.x - half + 0.01f);
        int x1 = (int)(m_pos.x + half - 0.01f);
        float newY = m_pos.y + dy;
        if (dy < 0)
        {
            // FloorToInt gives the row the feet will enter; a cast would truncate toward zero
            // instead.
            int cy = Mathf.FloorToInt(newY);
            // The feet must come from above the row top (platforms are crossed from below).
            if (m_pos.y >= cy + 1 - 0.001f)
                for (int x = x0; x <= x1; x++)
                    if (IsFloor(x, cy))
                    {
                        // The feet are set exactly on the row top, which is what the 0.01 ground
                        // test in UpdateStates expects.
                        newY = cy + 1;
                        m_speed.y = 0;
                        break;
                    }
        }
        else
        {
            float top = m_pos.y + m_uDesc.m_size.y;
            // cy is the row the head will enter. Only solid cells are tested here, so upward
            // motion passes through platforms.
            int cy = (int)(top + dy);
            if (top <= cy + 0.001f)
                for (int x = x0; x <= x1; x++)
                    if (IsSolid(x, cy))
                    {
                        // The top of the box is placed 0.001 under the blocking row.
                        newY = cy - m_uDesc.m_size.y - 0.001f;
                        m_speed.y = 0;
                        m_lastCollisionBlock = new int2(x, cy);
                        break;
                    }
        }
        m_pos.y = newY;
    }

    //----------------------------------------------------------------
    // Regeneration, air, lava and burning.
    void UpdateLife(float dt)
    {
        // m_regenSpeed is a fraction of max hp per second; 0.01 with 200 max hp restores 2 hp per
        // second.
        if (m_uDesc.m_regenSpeed > 0)
            m_hp = Mathf.Min(GetHpMax(), m_hp + m_uDesc.m_regenSpeed * GetHpMax() * dt);

        if (this is CUnitPlayer)
        {
            // A WaterBreather in the bar stops air loss. Otherwise air runs out in AIR_DURATION
            // seconds and then costs DROWN_HIT_DAMAGE at most once per second. Out of deep water,
            // air refills at 1 per second, fully within one second.
            if (m_isUnderWater && SItems.GetBestOfGroupInBar("WaterBreather") == null)
            {
                m_air = Mathf.Max(0, m_air - dt / AIR_DURATION);
                if (m_air == 0 && GVars.m_simuTimeD > m_lastDrownHitTime + 1)
                {
                    m_lastDrownHitTime = GVars.SimuTime;
                    Damage(DROWN_HIT_DAMAGE, null, true);
                }
            }
            else
                m_air = Mathf.Min(1, m_air + dt);
        }

        // Water at the center puts out a fire, unless that cell is lava.
        if (m_isInWater && !SWorld.Grid[(int)PosCenter.x, (int)PosCenter.y].IsLava())
            m_burnStartTime = float.MinValue;

        // Lava is probed just above the feet.
        bool isInLava = SWorld.Grid[(int)m_pos.x, (int)(m_pos.y + 0.05f)].IsLava();
        // There is at most one hit per BURN_HIT_PERIOD, from lava or a lingering fire. Lava
        // relights the fire on every hit, so burning lasts BURN_DURATION after leaving it. The
        // plain burn damage applies outside lava; in lava, deep lava at the center (IsLava(0.7f))
        // deals more than shallow lava.
        if ((isInLava || IsBurning()) && GVars.m_simuTimeD > m_lastBurnHitTime + SUnits.BURN_HIT_PERIOD)
        {
            m_lastBurnHitTime = GVars.SimuTime;
            float damage = SUnits.BURN_HIT_DAMAGE;
            if (isInLava)
            {
                m_burnStartTime = GVars.SimuTime;
                damage = SWorld.Grid[(int)PosCenter.x, (int)PosCenter.y].IsLava(0.7f) ? SUnits.LAVA_DEEP_HIT_DAMAGE : SUnits.LAVA_HIT_DAMAGE;
            }
            Damage(damage, null, true);
        }
    }
}//class
