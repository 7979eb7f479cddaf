/*
 * Holds the parameters of one attack: range, damage, hit count, cooldown, knockbacks, optional
 * bullet type and sound. The sound is looked up on first use and then cached.
 */
using UnityEngine;


public class CAttackDesc
{
	public float m_range;
	public int m_damage;
	public int m_nbAttacks;
	public float m_cooldown;
	public float m_knockbackOwn;
	public float m_knockbackTarget;
	public CBulletDesc m_bulletDesc;
	public string m_soundName;
	public bool m_isFromMonster;
	private CSound m_sound;

	public CSound Sound { get { if (m_sound == null) { m_sound = SAudio.Get(m_soundName); } return m_sound; } }


	public CAttackDesc(float range, int damage, int nbAttacks = 0, float cooldown = 0, float knockbackOwn = 0, float knockbackTarget = 0, CBulletDesc projDesc = null, string sound = null)
	{
		m_range = range;
		m_damage = damage;
		m_nbAttacks = nbAttacks;
		m_cooldown = cooldown;
		m_knockbackOwn = knockbackOwn;
		m_knockbackTarget = knockbackTarget;
		m_bulletDesc = projDesc;
		m_soundName = sound;
	}

	
	/// <summary>
	/// The int product is converted to float before the division, so 3 attacks of 10 damage with a
	/// 1.5 s cooldown give 20.
	/// </summary>
	public float GetDPS()
	{
		return m_nbAttacks * m_damage / m_cooldown;
	}
}
