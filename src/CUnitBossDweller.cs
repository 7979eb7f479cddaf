/*
 * Drives the dweller boss, which moves like the crab boss but attacks in bursts. AttackIFP chips
 * the blocking cell every 0.2 s while the dweller is stuck. It also runs a burst cycle that hits
 * defenses in contact and shoots bullets at one target. nbBurst and m_lastBurstTime carry the
 * cycle from call to call. Bullet shots also reset m_lastFireTime, which delays the next cell hit.
 */
using UnityEngine;

public class CUnitBossDweller : CUnitBoss
{
	public class CDesc : CUnitBoss.CDesc
	{
		public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc,
			CTilesUnit tiles, CStack[] loot, Rect zoneHome, Rect zoneDetect, Rect zonePursuit)
			: base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot, zoneHome, zoneDetect, zonePursuit)
		{
		}
	
	};

	//----------------------------------------------------------------
	// CONSTRUCTOR
	internal CUnitBossDweller(CDesc uDesc, Vector2 pos) :
		base( uDesc,  pos) { }

	//----------------------------------------------------------------
	public override Vector2 PosFire { get{ return new Vector2(m_pos.x + (m_lookingDirection.x > 0.0f ? 2.3f : -2.3f), m_pos.y + 0.5f); } }

	//----------------------------------------------------------------
	protected override void OnDeath(CUnit attacker)
	{
		GVars.m_bossKilled_DwellerLord = true;
		base.OnDeath( attacker);
	}

	//----------------------------------------------------------------
	internal override bool Update()
	{
		// No behaviour of its own beyond the base update.
		return base.Update();
	}

	//----------------------------------------------------------------
	protected override void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha)
	{
		float t = 5F * (Time.time + 10.0f * GetRand());

		pos += Vector2.up*(2.7f + 0.05f*Mathf.Cos(Mathf.PI*t)*(IsAlive()?1:0));
		CMesh< CMeshSprite>.Get( "Units").DrawTile( defaultAnim, (int)t, pos, m_lookingDirection.x < 0, 0.0f, 2.0f, alpha);
	}

	//----------------------------------------------------------------
	protected override void UpdateMoveForces() 
	{
		base.UpdateMoveForces();
		// Move toward the path finding direction
		float speedBonus = (m_isAggressive && m_pfDir != Vector2.zero) ? 1.0f : 1.5f;

		if( m_pfDir.x > 0.05f && m_speed.x < m_uDesc.m_speedMax * (m_isInWater?0.67f:1.0f))
			m_forces.x += 50.0f * G.m_simuDeltaTime*speedBonus;
		else if( m_pfDir.x < -0.05f && m_speed.x > -m_uDesc.m_speedMax * (m_isInWater?0.67f:1.0f))
			m_forces.x -= 50.0f * G.m_simuDeltaTime*speedBonus;
	}
	/// <summary>
	/// Position in a five-step burst: the first shot waits 1 s, then four more follow 0.15 s apart,
	/// and the count wraps back to 0.
	/// </summary>
	int nbBurst=0;
	float m_lastBurstTime = 0;
	//----------------------------------------------------------------
	protected override void AttackIFP(bool isNearTarget) 
	{
		base.AttackIFP( isNearTarget );

		CAttackDesc atkDesc = this.UDesc.m_attackDesc;
		// Cell damage uses a fixed 0.2 s interval rather than the attack cooldown.
		if( m_isAggressive && GVars.m_simuTimeD > m_lastFireTime + 0.2f &&
			m_lastCollisionBlock != int2.negative && GVars.SimuTime > m_lastTimeMoved + 0.5f)
		{
			m_lastFireTime = GVars.SimuTime;
			float dmg = atkDesc.m_damage*15;
			SSingleton<SWorld>.Inst.DoDamageToCell(
				m_lastCollisionBlock,  (ushort)dmg, 
					1, true);
		}
	
		if( m_isAggressive)
		{
			if( GVars.m_simuTimeD > m_lastBurstTime + (nbBurst == 0 ? 1.0f : 0.15f))
			{
				// Target the attacker
				CUnitDefense defenseTarget = null;
				// The last attacker is chosen first, measured from Pos, but the loop below
				// replaces it with any in-range defense that has line of sight. So it is kept only
				// as a fallback.
				if( m_lastDefenseAttacker != null && m_lastDefenseAttacker.IsAlive( ))
				{
					if( (m_lastDefenseAttacker.Pos - this.Pos).magnitude < atkDesc.m_range)
						defenseTarget = m_lastDefenseAttacker;
				}
				bool attacked = false;
				float minSqDist = float.MaxValue;

				for( int iu=0; iu<G.m_units.Count; iu++)
				{
					CUnitDefense defense = G.m_units[iu] as CUnitDefense;
					if( defense == null || !defense.IsAlive())
						continue;
					
					float distSq = (defense.PosCenter - PosFire).sqrMagnitude;
					// Contact damage applies within 1 unit or on overlap, independent of
					// targeting.
					if( distSq < 1.0f || RectCol.Overlaps( defense.RectCol))
					{
						defense.Damage( atkDesc.m_damage * 5, this);
						attacked = true;
					}
					// Picks the nearest defense within range for which the ground segment check
					// from PosFire returns Vector2.zero.
					if( distSq < minSqDist && distSq < atkDesc.m_range*atkDesc.m_range && 
						SMiscCols.CheckCol_SegmentGround( PosFire, defense.PosCenter) == Vector2.zero)
					{
						minSqDist = distSq;
						defenseTarget = defense;
					}
				}
				if( defenseTarget != null)
				{
					SSingleton<SBullets>.Inst.FireBullet( atkDesc, this, 
						PosFire, defenseTarget.PosCenter);
					attacked = true;
				}
				if( attacked)
				{
					// The counter advances only on a real hit or shot, so an idle dweller stays at
					// the 1 s wait step.
					nbBurst = (nbBurst+1) % 5;
					m_lastBurstTime = GVars.SimuTime;
					m_lastFireTime = GVars.SimuTime;
					atkDesc.Sound.Play( PosCenter, 1.0f);
				}
			}
		}
	}
}
