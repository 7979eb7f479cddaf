/*
 * Drives the crab boss: its fire point, death flag, bobbing sprite, movement forces and attacks.
 * Each tick AttackIFP runs three separate checks. The first is contact damage to nearby defense
 * units on the attack cooldown. The second is a heavier hit on a blocking cell when the crab is
 * stuck. The third is a scream on its own cooldown that spawns monsters. UpdateMoveForces reads
 * the scream time too, so the crab slows right after it screams.
 */
using UnityEngine;

public class CUnitBossCrab : CUnitBoss
{
	public class CDesc : CUnitBoss.CDesc
	{
		public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc,
			CTilesUnit tiles, CStack[] loot, Rect zoneHome, Rect zoneDetect, Rect zonePursuit)
			: base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot, zoneHome, zoneDetect, zonePursuit)
		{
		}
	
	};

	/// <summary>
	/// Number of randomly placed monsters per scream; the bats spawned next to defense units come
	/// on top of these.
	/// </summary>
	public const int m_screamNbMonsters = 15;
	public const float m_screamCooldown = 40.0f;

	/// <summary>
	/// Starting at -float.MaxValue means the first scream cooldown check passes as soon as the crab
	/// turns aggressive.
	/// </summary>
	public float m_screamLastTime = -float.MaxValue;
	public float m_lastHitWallTime = -float.MaxValue;

	//----------------------------------------------------------------
	// CONSTRUCTOR
	internal CUnitBossCrab(CDesc uDesc, Vector2 pos) :
		base( uDesc,  pos) { }

	//----------------------------------------------------------------
	public override Vector2 PosFire { get{ return new Vector2(m_pos.x + (m_lookingDirection.x > 0.0f ? 1.0f : -1.0f), m_pos.y + 0.2f); } }

	//----------------------------------------------------------------
	protected override void OnDeath(CUnit attacker)
	{
		GVars.m_bossKilled_Madcrab = true;
		base.OnDeath( attacker);
	}

	//----------------------------------------------------------------
	internal override bool Update()
	{
		// If dead, fall down if in water
		if( !IsAlive() && m_isInWater)
			m_forces.y -= 30.0f * G.m_simuDeltaTime;
		return base.Update();
	}

	//----------------------------------------------------------------
	protected override void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha)
	{
		// The per-unit random offset keeps several crabs out of sync; t sets both the animation
		// frame and the bob phase, which repeats every 0.4 s of game time.
		float t = 5F * (Time.time + 10.0f * GetRand());

		// The bob is multiplied by zero once dead, so a corpse is drawn at a steady 2.7 offset.
		pos += Vector2.up*(2.7f + 0.05f*Mathf.Cos(Mathf.PI*t)*(IsAlive()?1:0));
		CMesh< CMeshSprite>.Get( "Units").DrawTile( defaultAnim, (int)t, pos, m_lookingDirection.x < 0, 0.0f, 2.0f, alpha);
	}

	//----------------------------------------------------------------
	protected override void UpdateMoveForces() 
	{
		base.UpdateMoveForces();
		// Move toward the path finding direction
		float speedBonus = (m_isAggressive && m_pfDir != Vector2.zero) ? 1.0f : 1.5f;
		// For one second after a scream the push drops to 0.2, so the crab nearly halts while
		// screaming.
		if( GVars.m_simuTimeD < m_screamLastTime + 1.0f)
			speedBonus = 0.2f;

		// Force is added only below the speed cap, which shrinks to 67% in water; for example a
		// speedMax of 4 gives 2.68. The ±0.05 dead zone ignores tiny path directions.
		if( m_pfDir.x > 0.05f && m_speed.x < m_uDesc.m_speedMax * (m_isInWater?0.67f:1.0f))
			m_forces.x += 50.0f * G.m_simuDeltaTime*speedBonus;
		else if( m_pfDir.x < -0.05f && m_speed.x > -m_uDesc.m_speedMax * (m_isInWater?0.67f:1.0f))
			m_forces.x -= 50.0f * G.m_simuDeltaTime*speedBonus;

		// Only in water can the crab push itself downward.
		if( m_isInWater && m_pfDir.y < 0.0f && m_speed.y > -m_uDesc.m_speedMax)
			m_forces.y -= 30.0f * G.m_simuDeltaTime*speedBonus;
	}

	//----------------------------------------------------------------
	protected override void AttackIFP(bool isNearTarget) 
	{
		base.AttackIFP( isNearTarget );

		CAttackDesc atkDesc = this.UDesc.m_attackDesc;
		// Every living defense in range or overlapping is hit in the same pass, but the sound
		// plays once.
		if( m_isAggressive && GVars.m_simuTimeD > m_lastFireTime + atkDesc.m_cooldown)
		{
			// If close to a defense unit
			bool attacked = false;
			for( int iu=0; iu<G.m_units.Count; iu++)
			{
				CUnitDefense defense = G.m_units[iu] as CUnitDefense;
				if( defense == null || !defense.IsAlive())
					continue;
				
				if( (defense.PosCenter - PosFire).sqrMagnitude < atkDesc.m_range*atkDesc.m_range ||
					RectCol.Overlaps( defense.RectCol))
				{
					float dmg = atkDesc.m_damage * 5;
					defense.Damage( dmg, this);
					m_lastFireTime = GVars.SimuTime;
					attacked = true;
				}
			}
			if( attacked)
				SAudio.Get( "bossCrab","Solo").Play( PosCenter, 1.0f);
		}
		// Wall hitting needs 0.3 s more than the normal cooldown, and contact hits reset
		// m_lastFireTime, so they take priority. It fires only after colliding with a block and
		// standing still for 0.5 s.
		if( m_isAggressive && GVars.m_simuTimeD > m_lastFireTime + atkDesc.m_cooldown + 0.3f &&
			m_lastCollisionBlock != int2.negative && GVars.SimuTime > m_lastTimeMoved + 0.5f)
		{
				m_lastFireTime = GVars.SimuTime;
				// Fifteen times base damage, cast to ushort for the cell damage call.
				float dmg = atkDesc.m_damage * 15;

				SAudio.Get( "bossCrab","Solo").Play( PosCenter, 1.0f);
				SSingleton<SWorld>.Inst.DoDamageToCell(
					m_lastCollisionBlock,  (ushort)dmg, 
						1, false);

				SSingletonScreen<SScreenHudWorld>.Inst.AddPopText( dmg.ToString(), 
				new Vector2(m_lastCollisionBlock.x, m_lastCollisionBlock.y),
				SScreenHudWorld.PopTextType.DamageOnMonsters);
			}

		// Each scream spawns m_screamNbMonsters monsters, about 30% fish and 70% bats.
		if( m_isAggressive && GVars.m_simuTimeD > m_screamLastTime + CUnitBossCrab.m_screamCooldown)
		{
			m_screamLastTime = GVars.SimuTime;
			SAudio.Get( "bossCrabScream","Solo").Play( PosCenter, 1.0f);
			for( int i=0; i<m_screamNbMonsters; i++)
			{
				// Spawn fishes
				if( Random.value < 0.3f)
					SUnits.SpawnMonster( true, null, GUnits.fishBlack);
				else
					SUnits.SpawnMonster( true, null, GUnits.batBlack);
			}

			// Spawn a few near defense units
			for( int iu=0; iu<G.m_units.Count; iu++)
			{
				CUnitDefense defense = G.m_units[iu] as CUnitDefense;
				if( defense == null || !defense.IsAlive())
					continue;
				
				// Each living defense inside the pursuit zone gets two extra bats spawned with
				// that defense passed in.
				if( UDesc.m_zonePursuit.Contains(defense.Pos) )
				{
					for( int i=0; i<2; i++)
						SUnits.SpawnMonster( true, defense , GUnits.batBlack);
				}
			}

		}
	}
}
