/*
 * Drives the player-controlled unit from the input keys, each simulation tick. Update reads keys
 * and the best jetpack and speed-potion items in the bar and turns them into forces, clamped
 * against the current speed. It then runs the base physics and plays landing or splash sounds by
 * comparing ground and water flags saved before that step. Jetpack energy and on/off state live in
 * the jetpack item's vars, so IsJetpackOn and GetJetpackEnergy read what Update last wrote. CDesc
 * also derives arm and armor animation tiles from rows below each body animation in the same
 * texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class CUnitPlayer : CUnit
{
    //---------------------------------------------------------------
    public new class CDesc : CUnit.CDesc
    {
        public CTile    m_tileHeadSkinEyes = new CTile(2, 6, 4, 102, 102);
        public CTile    m_tileHeadHairs    = new CTile(2, 7, 5, 102, 102);

        /// <summary>
        /// Keyed by the body animation tile instance, so lookups only succeed with the exact CTile
        /// objects passed to LoadArmSprites.
        /// </summary>
        Dictionary<CTile, CTile> m_dicoAnimsBackArms  = new Dictionary<CTile, CTile>();
        Dictionary<CTile, CTile> m_dicoAnimsFrontArms = new Dictionary<CTile, CTile>();
        /// <summary>
        /// One dictionary per armor id 0..2; GetAnimArmor throws for any other id.
        /// </summary>
        Dictionary<CTile, CTile>[] m_dicoAnimsArmors  = new Dictionary<CTile, CTile>[] { new Dictionary<CTile, CTile>(),
                                                                                         new Dictionary<CTile, CTile>(),
                                                                                         new Dictionary<CTile, CTile>() };
        public  CTile   m_tileJetpack = new CTile(6, 6, 1, 102, 102);

        /// <summary>
        /// Player descriptor: tier -1, base armor 0, texture "units_player", and no death animation
        /// passed.
        /// </summary>
        public CDesc(float speed, Vector2 size, int hpMax, CTile animStand, CTile animFight, CTile animRun, CTile animJump) : base(-1, speed, size, hpMax, 0, "units_player", animStand, animRun, animJump, animFight)
        {
            m_regenSpeed = 0.005f;
        }

        //---------------------------------------------------------------
        public CTile GetAnimArm(CTile anim, bool isBack)
        {
            CTile result = null;
            (isBack ? m_dicoAnimsBackArms : m_dicoAnimsFrontArms).TryGetValue(anim, out result);
            return result;
        }

        public CTile GetAnimArmor(CTile anim, int armorId)
        {
            CTile result = null;
            m_dicoAnimsArmors[armorId].TryGetValue(anim, out result);
            return result;
        }
        protected override void LoadSprites(string texture)
        {
            base.LoadSprites(texture);

            LoadTileSprites(m_tileHeadSkinEyes, texture);
            LoadTileSprites(m_tileHeadHairs, texture);
            LoadTileSprites(m_tileJetpack, texture);

            LoadArmSprites(m_animStand, texture);
            LoadArmSprites(m_animRun, texture);
            LoadArmSprites(m_animJump, texture);
            LoadArmSprites(m_animFight, texture);
        }
        private void LoadArmSprites(CTile animNormal, string texture)
        {
            // Layout below each body animation row: front arm at +1, back arm at +2, and the three
            // armor variants at +3, +4 and +5, same column, frame count and tile size.
            m_dicoAnimsBackArms[animNormal] = new CTile(animNormal.m_tileIndex.x, animNormal.m_tileIndex.y + 2, animNormal.m_nbImages, animNormal.m_tileSize.x, animNormal.m_tileSize.y);
            m_dicoAnimsFrontArms[animNormal] = new CTile(animNormal.m_tileIndex.x, animNormal.m_tileIndex.y + 1, animNormal.m_nbImages, animNormal.m_tileSize.x, animNormal.m_tileSize.y);
            LoadTileSprites(m_dicoAnimsBackArms[animNormal], texture);
            LoadTileSprites(m_dicoAnimsFrontArms[animNormal], texture);

            for (int i = 0; i < 3; i++)
            {
                m_dicoAnimsArmors[i][animNormal] = new CTile(animNormal.m_tileIndex.x, animNormal.m_tileIndex.y + 3 + i, animNormal.m_nbImages, animNormal.m_tileSize.x, animNormal.m_tileSize.y);
                LoadTileSprites(m_dicoAnimsArmors[i][animNormal], texture);
            }
        }
    }//class
    //---------------------------------------------------------------
    private int     m_jumpMode;
    private CItem   m_lastItemHold;
    private float   m_lastItemHoldTime;
    private float   m_jumpStartTime = -1;

    private bool        m_isFacingRight = true;
    private float       m_lastTimeMadeSound = -float.MaxValue;
    private bool        m_onGroundLastFrame;
    private bool        m_isInWaterLastFrame;

    private float       m_lastTimeRegen = -float.MaxValue;
    //---------------------------------------------------------------
    internal CUnitPlayer(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
    }
    public new CDesc UDesc => m_uDesc as CDesc;
    //--------------------------------------------------------------
    public override Vector2 PosFire => m_pos + Vector2.up * 0.5f * m_uDesc.m_size.y + SMisc.GetVector(m_lookingAngleRad, 0.45f);
    public bool IsFacingRight()
    {
        return m_isFacingRight;
    }
    public override bool CanMove()
    {
        return !SGame.CinematicPlayerNoControl;
    }    

    public override float GetHpMax()
    {
        // Difficulty is clamped to at least 0 before it indexes the per-difficulty HP multiplier
        // table.
        return m_uDesc.m_hpMax * G.m_playerHpMult[Mathf.Max(0, GVars.m_difficulty)];
    }
    public override void Damage(float damage, CUnit attacker = null, bool showDamage = false)
    {
        // Damage is ignored in debug mode and for the first 2 seconds after the game starts.
        if (G.m_debug || GVars.m_simuTimeD < SGame.GameStartTime + 2) return;
        base.Damage(damage, attacker, showDamage);
    }

    public override void Push(Vector2 force)
    {
        // Holding shift cuts incoming push forces to 30%.
        m_forcesPush += (force * (SInputs.shift.IsKey() ? 0.3f : 1)); 
    }

    public float GetCriticsRate()
    {
        // 5% base critical rate, 35% while the critics potion is active.
        return 0.05f + (GItems.potionCritics.IsDurationItemActive() ? 0.3f : 0f);
    }

    public float GetLastTimeMadeSound()
    {
        return m_lastTimeMadeSound;
    }
    public void MakeSound()
    {
        m_lastTimeMadeSound = GVars.SimuTime;
    }
    public CItem GetItemHold()
    {
        // The item stays reported as held for 1 second after SetItemUsed.
        return GVars.m_simuTimeD < m_lastItemHoldTime + 1 ? m_lastItemHold : null;
    }
    public void SetItemUsed(CItem item)
    {
        m_lastItemHold = item;
        m_lastItemHoldTime = GVars.SimuTime;
    }
    public bool IsJetpackOn() // from jetpack
    {
        CItem_Device item = SItems.GetBestOfGroupInBar("Jetpack", false, false, true);
        // Reads the flag that Update stores on the jetpack item; false when no jetpack is in the
        // bar.
        return (item != null ? item.m_vars.GetVar("JetpackActive", 0f) : 0) == 1;
    }
    public float GetJetpackEnergy() // from jetpack
    {
        CItem_Device item = SItems.GetBestOfGroupInBar("Jetpack", false, false, true);
        // A missing jetpack reports full energy (1).
        return item != null ? item.m_vars.GetVar("JetpackEnergy", 1) : 1;
    }
    public override float GetArmor()
    {
        CItem_Device armor = SItems.GetBestOfGroupInBar("Armor", false, false, true);
        CItem_Device potionArmor = SItems.GetBestOfGroupInBar("PotionArmor", false, true, true); 
        // Sum of the base armor and the custom values of the best armor and armor potion in the
        // bar.
        return m_uDesc.m_armor + (armor != null ? armor.m_customValue : 0) + (potionArmor != null ? potionArmor.m_customValue : 0);
    }
    public bool IsInvinsible()
    {
        CItem_Device invisibility = SItems.GetBestOfGroupInBar("Invisibility", false, false, true);
        return invisibility != null && invisibility.IsDurationItemActive();
    }
    //--------------------------------------------------------------
    internal override bool Update()
    {
        //---
        if (IsAlive() && GItems.potionHpRegen.IsDurationItemActive() && GVars.m_simuTimeD > m_lastTimeRegen + 1)
        {
            m_lastTimeRegen = GVars.SimuTime;

            // Heals once per second by hpMax * potion value / potion duration, capped to missing
            // HP and rounded; e.g. hpMax 100, value 50, duration 25 gives +2 per tick.
            int reg = Mathf.RoundToInt(Mathf.Min(GetHpMax() - m_hp, GetHpMax() * GItems.potionHpRegen.m_customValue / GItems.potionHpRegen.m_duration));
            if (reg > 0)
            {
                SSingletonScreen<SScreenHudWorld>.Inst.AddPopText("+" + reg, Pos, SScreenHudWorld.PopTextType.Bonus);
                m_hp += reg;
            }
        }

        //---
        m_isInWaterLastFrame = m_isInWater;
        // Saved before base.Update so the sound checks at the end can detect the frame a landing
        // or water entry happens.
        m_onGroundLastFrame = m_onGround;

        if (IsAlive() && !G.m_isPaused)
        {
            // Aim direction comes from the mouse in world space relative to the player's centre.
            m_lookingDirection = G.m_mouseWorldPos - G.m_player.PosCenter;
            m_lookingAngleRad = Mathf.Atan2(m_lookingDirection.y, m_lookingDirection.x);

            CItem_Device itemJetpack = SItems.GetBestOfGroupInBar("Jetpack", false, false, true);
            CItem_Device itemSpeed = SItems.GetBestOfGroupInBar("PotionSpeed", false, true, true);
            //---------------------------------------
            m_isFacingRight = (Mathf.Abs(m_speed.x) > 0.2f ? m_speed : m_lookingDirection).x >= 0;

            if (SInputs.left.IsKey())
            {
                m_forces.x -= 100f * G.m_simuDeltaTime;
                m_isFacingRight = false;
            }
            else if (SInputs.right.IsKey())
            {
                m_forces.x += 100f * G.m_simuDeltaTime;
                m_isFacingRight = true;
            }

            //---------------------------------------
            float speedMult = itemJetpack != null ? 0.5f + Mathf.Clamp01(3f * (GVars.SimuTime - m_lastTimeOnGroundOnWater)) + itemJetpack.m_customValue * 0.5f : 1;
            // Remaining headroom below the top speed, never negative; e.g. top speed 5 while
            // moving at 4 leaves 1, so the force is clamped to ±1.
            float max = Mathf.Max(0, m_uDesc.m_speedMax * speedMult * (itemSpeed != null ? itemSpeed.m_customValue : 1) * (SInputs.shift.IsKey() ? 0.5f : 1f) - Mathf.Abs(m_speed.x));
            m_forces.x = Mathf.Clamp(m_forces.x, -max, max);

            if (itemJetpack != null)
            {
                //JETPACK
                bool isJetOn = false;
                float energy = itemJetpack.m_vars.GetVar("JetpackEnergy", 1);
                // Thrust needs the up key, not being underwater, and energy above 0; the flag is
                // set even when IsJetpackWorking refuses thrust.
                if (SInputs.up.IsKey() && !m_isUnderWater && energy > 0)
                {
                    if ( itemJetpack.IsJetpackWorking(this) ) m_forces.y += 85f * G.m_simuDeltaTime * (SInputs.shift.IsKey() ? 0.587f : 1f);
                    isJetOn = true;
                    // Only jetpacks with custom value 0 drain, at 0.19 per second (halved with
                    // shift), so a full tank lasts about 5.3 s.
                    if (itemJetpack.m_customValue == 0) energy = Mathf.MoveTowards(energy, 0, 0.19f * G.m_simuDeltaTime * (SInputs.shift.IsKey() ? 0.5f : 1));
                    SAudio.Get("jetpack", "Solo").PlayLoop(G.m_player.Pos, 0.5f);
                }
                else if (m_onGround || m_isInWater)
                {
                    // Recharges at 0.5 per second on ground or in water, about 2 s from empty to
                    // full.
                    energy = Mathf.MoveTowards(energy, 1, 0.5f * G.m_simuDeltaTime);
                }

                itemJetpack.m_vars.SetVar("JetpackActive", isJetOn ? 1 : 0);
                // Written back every tick so the state persists on the item between frames and for
                // the getters above.
                itemJetpack.m_vars.SetVar("JetpackEnergy", energy);
            }
            else
            {
                //JUMP
                if (SInputs.up.IsKeyUp() || m_onGround) m_jumpMode = 0;
                // m_jumpMode counts jump stages: 0 is ready, 1 after the initial impulse, 2 and 3
                // after each boost; releasing up or touching ground resets it.
                if ((m_onGround || (m_isInWater && !m_isUnderWater)) && m_jumpMode == 0 && SInputs.up.IsKey() && !SGame.CinematicPlayerNoControl)
                {
                    SAudio.Get("jump", "Solo").Play(Pos, 0.5f);
                    m_jumpStartTime = GVars.SimuTime;
                    m_jumpMode++;
                    m_forces.y +=  15f * (itemSpeed != null ? itemSpeed.m_customValue : 1);
                    // Vertical speed is zeroed so the impulse does not add to a current fall.
                    m_speed.y = 0;
                }
                else
                {
                    // While up stays held, two extra boosts of 7 are added after 0.1 s and 0.2 s;
                    // releasing early resets the mode and skips them.
                    if (m_jumpMode == 1 && GVars.m_simuTimeD - m_jumpStartTime > 0.1f && !m_isUnderWater)
                    {
                        m_forces.y += (7f);
                        m_jumpMode++;
                    }
                    else if (m_jumpMode == 2 && GVars.m_simuTimeD - m_jumpStartTime > 0.2f && !m_isUnderWater)
                    {
                        m_forces.y += (7f);
                        m_jumpMode++;
                    }
                }
            }

            //WATER
            if (m_isInWater && SInputs.down.IsKey())
            {
                m_forces.y -= (50f * G.m_simuDeltaTime);
            }
            // A jetpack with custom value 0 adds a constant sinking force while in water.
            if (m_isInWater && itemJetpack != null && itemJetpack.m_customValue == 0)
            {
                m_forces.y -= (20f * G.m_simuDeltaTime);
            }

            if (m_isUnderWater && SInputs.up.IsKey())
            {
                m_forces.y += (20f * G.m_simuDeltaTime);
            }
        }

        // Base physics consumes the forces built above and updates the ground and water flags.
        bool keep = base.Update();

        //--- Bruitages
        if (m_onGround && !m_onGroundLastFrame)
        {
            SAudio.Get("fall", "Solo").Play(Pos, 1);
        }
        else if (m_isInWater && !m_isInWaterLastFrame)
        {
            SAudio.Get("fall_water", "Solo").Play(Pos, 0.7f);
        }

        return keep;
    }
    protected override void OnHit(CUnit attacker)
    {
        SAudio.Get("hurt", "Solo").Play(Pos, 1);
        base.OnHit(attacker);
    }
    protected override void OnDeath(CUnit attacker)
    {
        // Dying resets every item before the game-over message is shown for 5 seconds.
        SSingleton<SItems>.Inst.ResetAllItems();
        SSingletonScreen<SScreenMessages>.Inst.AddMessage(SLoc.GetText("MESSAGE_GAME_OVER"), SScreenMessages.MessageType.Normal, Vector2.up * 300, 5f, 0.1f, 0.3f);
        base.OnDeath(attacker);
    }

    //---------------------------------------------------------------
}//class
