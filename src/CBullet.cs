/*
 * Moves one fired projectile each frame and resolves its hits against units and terrain. The
 * constructor randomizes the spread, checks collisions at the spawn point without movement, and
 * may create a trail. Update returns false when the bullet should be removed. Each move is swept
 * as a segment from the old position to the new one, and units are checked before ground. An
 * impact can damage units with crits, armor and the player's shield, mark pierced units, damage
 * cells for monster shots, and set off an area explosion. The ZF0 gun remembers its last target,
 * and later bullets steer toward it.
 */
using System.Collections.Generic;
using UnityEngine;


public class CBullet : CDesc
{
	public CAttackDesc m_attackDesc;
	public CUnit m_attacker;

	public Vector2 m_pos;
	public float m_angleRad;
	/// <summary>
	/// m_deathTime stays at -1 while the bullet is alive. A collision sets it to the current
	/// simulation time.
	/// </summary>
	public float m_fireTime = -1f;
	public float m_distDone;
	float m_deathTime = -1f;

	float m_rand; // Range is randomized a bit
	TrailRenderer m_trail;
	List<CUnit> m_unitsHit;

	public CBulletDesc Desc { get { return m_attackDesc.m_bulletDesc; } }


	public CBullet(CAttackDesc attackDesc, CUnit attacker, Vector2 firePos, float angle, Vector2 aimedPos)
	{
		m_attackDesc = attackDesc;
		m_attacker = attacker;
		m_pos = firePos;
		m_rand = Random.value;
		m_fireTime = GVars.SimuTime;
		
		// The angle varies by up to half the dispersion on either side: a dispersion of 0.2 rad
		// gives ±0.1 rad.
		m_angleRad = angle + 0.5f * Random.Range(-Desc.m_dispertionAngleRad, Desc.m_dispertionAngleRad);

		if (Desc == GBullets.flamethrower)
		{
			SAudio.Get("jetpack").PlayLoop(m_pos);
		}

		// Instant collision for some bullets
		CheckCollisions(false);

		if (Desc.m_hasTrail)
		{
			m_trail = GameObject.Instantiate(SSingleton<SParticles>.Inst.m_trailPrefab).GetComponent<TrailRenderer>();
		}
	}


	public TrailRenderer GetTrail()
	{
		return m_trail;
	}


	public bool Update()
	{
		// After a collision the bullet still reports true for 0.01 s, then reports false so it can
		// be removed.
		if (m_deathTime > 0f) // Anti destroyed bullets without particles
		{
			if (GVars.m_simuTimeD < m_deathTime + 0.01f) // Waits for the mesh to be updated
				return true;
			else
				return false;
		}

		// The range varies by ±10%: a range of 50 gives between 45 and 55, fixed per bullet by
		// m_rand.
		float range = m_attackDesc.m_range * (0.9f + 0.2f * m_rand);
		CUnitMonster target = SUnits.GetUnit(GItems.gunZF0.m_vars.ZF0TargetId) as CUnitMonster;

        // Steering runs only for ZF0 bullets within 3 s of the last recorded hit on a living
        // target, and only while the target is closer than the range not yet travelled. Squared
        // distances are compared.
        if (Desc == GBullets.zf0bullet && GVars.m_simuTimeD < GItems.gunZF0.m_vars.ZF0TargetLastTimeHit + 3f && target != null && target.IsAlive()) // Auto aimed shoot after 3 sec of cooldown
		{
			if ((target.PosCenter - m_pos).sqrMagnitude < Mathf.Pow((m_attackDesc.m_range - m_distDone), 2f))
			{
				Vector2 posTarget = target.PosCenter - m_pos;

				// LerpAngle works in degrees, so the angle is converted both ways. The turn rate
				// rises by up to 40% once a full unit has been travelled.
				m_angleRad = Mathf.LerpAngle(m_angleRad * Mathf.Rad2Deg, Mathf.Atan2(posTarget.y, posTarget.x) * Mathf.Rad2Deg, 10f * Time.deltaTime * (1f + 0.4f * Mathf.Clamp01(m_distDone))) * Mathf.Deg2Rad;
			}
		}

		Vector2 posBeforeMove = m_pos;
		
		// Speed goes linearly from start to end over the randomized range: start 100, end 20,
		// halfway gives 60.
		float speed = Desc.m_speedStart + (Desc.m_speedEnd - Desc.m_speedStart) * m_distDone / range;

		float frameMoveDist = speed * G.m_simuDeltaTime;
		m_pos = m_pos + SMisc.GetVector(m_angleRad, frameMoveDist);
		if (Desc.m_isGrenade)
		{
			// The drop per frame grows with the time since firing, so grenades fall with a
			// constant downward acceleration of 40 units/s².
			m_pos.y -= G.m_simuDeltaTime * 40f * (GVars.SimuTime - m_fireTime);
		}

		m_distDone += frameMoveDist;
		// A bullet that reaches its range still explodes if it has an explosion radius, and no
		// unit is excluded from the damage.
		if (m_distDone > range)
		{
			if (Desc.m_explosionRadius > 0f)
			{
				Explosion(null);
			}
			return false;
		}

		// This leaves the grid before any cell is indexed, so grid lookups below stay in bounds.
		if (!SWorld.GridRect.Contains(m_pos))
		{
			return false;
		}
		
		if (Desc.m_inflame)
		{
			int2 pos = new int2(m_pos);
			// Fire bullets die in cells with water above 0.3. In plant cells they have a 30%
			// chance each frame to set the cell burning.
			if (SWorld.Grid[pos.x, pos.y].m_water > 0.3f)
			{
				return false;
			}

			if (SWorld.Grid[pos.x, pos.y].GetContent() is CItem_Plant && Random.value < 0.3f)
			{
				SWorld.Grid[pos.x, pos.y].SetFlag(CCell.Flag_IsBurning);
			}
		}

		CheckCollisions(true, posBeforeMove);

		if (G.m_debug && G.m_debugBullets)
		{
			Debug.DrawLine(posBeforeMove, m_pos, Color.gray);

			float radius = Desc.m_radius;

			SMisc.DrawRect(new Rect(m_pos.x - radius, m_pos.y - radius, 2f * radius, 2f * radius), Color.gray);
		}

		if (Desc.m_hasSmoke)
		{
			SParticles.common_Smoke.EmitAtFrequency(m_pos, 50, true, 0, 0.4f, 0, 360);
		}

		if (m_trail != null)
		{
			m_trail.transform.position = m_pos;
		}

		return true;
	}


	private void CheckCollisions(bool checkMove, Vector2 oldPos = new Vector2())
	{
		if (checkMove && G.m_debug && G.m_debugBullets)
		{
			SMisc.DrawArrow(oldPos, m_pos, Color.white);
		}

		// Both checks always run, so a bullet can hit a unit and the ground in the same step. The
		// explosion then skips the unit already hit directly.
		CUnit col = CheckColWithUnits(checkMove, oldPos);
		bool bGround = CheckColWithGround(checkMove, oldPos);
		if (Desc.m_explosionRadius > 0f)
		{
			if (col != null || bGround)
			{
				Explosion(col);
			}
		}
	}


	private bool CheckColWithGround(bool checkMove, Vector2 oldPos)
	{
		int2 pos = new int2(m_pos);
		CCell cell = SWorld.Grid[pos.x, pos.y];
		Vector2 hit = Vector2.zero;

		if (!checkMove)
		{
			// The spawn check has no path, so it hits the centre of the current cell when that
			// cell is impassable. A zero vector means no hit.
			hit = cell.IsPassable() ? Vector2.zero : (Vector2)pos + Vector2.one * 0.5f;
		}
		else
		{
			hit = SMiscCols.CheckCol_SegmentGround(oldPos, m_pos);
			// The cell hit is the one the path enters at the hit point.
			pos = new int2(hit + (m_pos - oldPos).normalized * 0.01f);
		}

		if (hit != Vector2.zero)
		{
			// Only monster attackers damage terrain, using the entered cell computed above.
			if (m_attacker is CUnitMonster) // Monster bullets can damage buildings
				SSingleton<SWorld>.Inst.DoDamageToCell(pos, (ushort)m_attackDesc.m_damage, 1);

			if (G.m_debug && G.m_debugBullets)
			{
				if (checkMove)
				{
					SMisc.DrawArrow(oldPos, m_pos, Color.red);
				}
				Debug.DrawLine(m_pos, hit, Color.magenta, 1f);
			}

			// Particles in opposite direction of bullet
			float angle = Mathf.Atan2(m_pos.y - oldPos.y, m_pos.x - oldPos.x) * Mathf.Rad2Deg;
			// The impact particles spray in a 120° cone pointing back along the bullet's path.
			SParticles.weapons_Impact.EmitNb(hit, 4, true, 10f, 0.4f, angle + 120, angle + 240);

			// A moving bullet stops at the hit point, so an explosion happens there and not past
			// the wall.
			if (checkMove)
				m_pos = hit;
			m_deathTime = GVars.SimuTime;

			return true;
		}

		return false;
	}


	private CUnit CheckColWithUnits(bool checkMove, Vector2 oldPos = new Vector2())
	{
		CUnit hittedUnit = null;
		// A bullet that does not go through enemies stops at the first unit it hits.
		for (int i = 0; i < G.m_units.Count && (hittedUnit == null || Desc.m_goThroughEnnemies); ++i)
		{
			CUnit unit = G.m_units[i];
			CUnitMonster monster = unit as CUnitMonster;
			CUnitDefense defense = unit as CUnitDefense;
            CUnitPlayer player = unit as CUnitPlayer;
			// Any attacker that is not a monster, including a null attacker, hits monsters.
			// Monster bullets hit players and defenses.
			int hitsMonsters = (!(m_attacker is CUnitMonster)) ? 1 : 0;
			if (unit != null && unit.IsAlive() && (m_unitsHit == null || !m_unitsHit.Contains(unit)))
			{
				if ((hitsMonsters == 1 && monster != null) || (hitsMonsters == 0 && (player != null || defense != null)))
				{
					Vector2 hit = Vector2.zero;
					if (checkMove)
					{
						hit = SMiscCols.CheckCol_UnitMovingCircle(unit, oldPos, m_pos, Desc.m_radius); // Bullets are circles
					}
					else if (unit.RectCol.Contains(m_pos))
					{
						hit = unit.PosCenter;
					}

					if (hit != Vector2.zero)
					{
						// Crits apply only to bullets that hit monsters and were not fired by a
						// defense, at the player's crit rate, and they double the base damage.
						bool crit = (hitsMonsters == 1 && !(m_attacker is CUnitDefense)) ? (Random.value < G.m_player.GetCriticsRate()) : false;
						// Armor is subtracted after the crit, and the result is at least 1. For
						// example, 10 damage with a crit against 3 armor gives 17; 10 against 15
						// armor gives 1.
						ushort damages = (ushort)Mathf.Max(1f, m_attackDesc.m_damage * (crit ? 2 : 1) - (Desc.m_pierceArmor ? 0 : unit.GetArmor()));
						unit.Push(SMisc.GetVector(m_angleRad, m_attackDesc.m_knockbackTarget));

						// Shield
						if (unit is CUnitPlayer && !Desc.m_isPhysical)
						{
							// Only non-physical bullets reach the shield. The best shield in the
							// bar absorbs up to its remaining value: 17 damage against a shield of
							// 5 absorbs 5 and leaves 12. The recorded hit angle points back toward
							// where the bullet came from.
							CItem_Device shield = SItems.GetBestOfGroupInBar("Shield", false, false, true);
							if (shield != null && shield.m_vars.ShieldValue > 0f)
							{
								ushort damagesAbsored = (ushort)System.Math.Min(damages, shield.m_vars.ShieldValue);
								damages -= damagesAbsored;
								shield.m_vars.ShieldValue = Mathf.Max(0f, shield.m_vars.ShieldValue - damagesAbsored);
								shield.m_vars.ShieldLastHitTime = GVars.SimuTime;
								shield.m_vars.ShieldLastHitAngle = m_angleRad * Mathf.Rad2Deg + 180;

								SSingletonScreen<SScreenHudWorld>.Inst.AddPopText(SResources.GetCachedText("{1}", damagesAbsored), new Vector2(hit.x, unit.RectCol.yMax), SScreenHudWorld.PopTextType.Shield);
							}
						}
						// Damage fully absorbed by the shield skips the damage call, the damage
						// text and the burn chance.
						if (damages > 0)
						{
							unit.Damage(damages, m_attacker);
							// Pop text
							SSingletonScreen<SScreenHudWorld>.Inst.AddPopText(crit ? SLoc.GetText("DAMAGE_CRITICAL", false, damages) : SResources.GetCachedText("{1}", damages), new Vector2(hit.x, unit.RectCol.yMax), (unit is CUnitMonster) ? SScreenHudWorld.PopTextType.DamageOnMonsters : SScreenHudWorld.PopTextType.DamageOnPlayer);
							if (Desc.m_inflame && Random.value < 0.2f)
							{
								unit.SetBurning();
							}
						}

						if (Desc.m_goThroughEnnemies)
						{
							if (m_unitsHit == null)
							{
								m_unitsHit = new List<CUnit>();
							}
							m_unitsHit.Add(unit);

							// The stat is updated once a single piercing bullet has hit 3 or more
							// units.
							if (m_unitsHit.Count > 2)
							{
								SDataSteam.SetStat("ach11_luckyShot", m_unitsHit.Count, true);
							}
						}

						if (G.m_debug && G.m_debugBullets && checkMove)
						{
							SMisc.DrawArrow(oldPos, m_pos, Color.red);

							Debug.DrawLine(m_pos, unit.PosCenter, Color.red, 1f);
						}

						if (!Desc.m_goThroughEnnemies)
						{
							m_pos = hit; // Artificial collision, IE it doesnt go where it should - Arbitrary
							m_deathTime = GVars.SimuTime;
						}

						// The target is recorded only if it survived this hit, so later ZF0
						// bullets steer toward it.
						if (Desc == GBullets.zf0bullet && unit.IsAlive())
						{
							GItems.gunZF0.m_vars.ZF0TargetLastTimeHit = GVars.SimuTime;
							GItems.gunZF0.m_vars.ZF0TargetId = unit.m_id;
						}

						// The unit hit (the last one for a piercing bullet) is returned and excluded
						// from explosion damage.
						hittedUnit = unit;
					}
				}
			}
		}

		return hittedUnit;
	}


	private void Explosion(CUnit unitHit)
	{
		float radius = Desc.m_explosionRadius;
		SUnits.DoDamageAOE(m_pos, radius, m_attackDesc.m_damage, unitHit, m_attackDesc.m_knockbackTarget, false, true, SItems.LightningStrikeMode.None, float.MinValue, float.MaxValue, false);
		// The cell damage radius is truncated to an int, so 2.7 becomes 2.
		SWorld.DoDamageAOE(m_pos, (int)radius, m_attackDesc.m_damage);

		if (Desc == GBullets.rocket || Desc == GBullets.grenade)
		{
			SParticles.common_Explosion.EmitNb(m_pos, 5, false, 10f, 0.4f, 0f, 360f);
			SAudio.Get("rocketHit").Play(m_pos);
		}
		else
		{
			SParticles.common_Fireball.EmitNb(m_pos, 2, false, 1f, 0.4f, 0f, 360f);
			SAudio.Get("fireImpact").Play(m_pos);
		}
	}
}
