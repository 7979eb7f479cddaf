/*
 * Simulates a dropped item lying in the world until the player collects it or it expires. Update
 * returns false when the pickup should be removed: after it is added to the inventory, once it
 * outlives its duration, or when it sits in lava.
 */
using UnityEngine;

public class CPickup
{
	public CItem	m_item;
	public Vector2	m_pos;
	public float	m_creationTime;
	public Vector2	m_speed;

	public	CPickup(CItem item, Vector2 pos, bool withSpeed	= true)
	{
		m_item = item;
		m_pos = pos;
		m_creationTime = GVars.SimuTime;
		m_speed = withSpeed ? new Vector2(Random.Range(-2f, 2f), Random.Range(0.5f, 2)) : Vector2.zero;
	}

	public	bool	Update()
	{
		float	distanceSquared = (G.m_player.PosFire - m_pos).sqrMagnitude;
		// Within 2.5 units of the player's fire position the item is pulled in, its speed rising
		// toward 15 units/s at 20 units/s². Items flagged m_pickupPreventPick1sec wait one second
		// first. Reaching the exact position adds one to the inventory.
		if (distanceSquared < 2.5f * 2.5f &&
			(!m_item.m_pickupPreventPick1sec || GVars.SimuTime >= m_creationTime + 1))
		{
			float	speed = Mathf.MoveTowards(m_speed.magnitude, 15, 20 * G.m_simuDeltaTime);
			m_speed = (G.m_player.PosFire - m_pos).normalized * speed;
			m_pos = Vector2.MoveTowards(m_pos, G.m_player.PosFire, speed * G.m_simuDeltaTime);
			if (m_pos == G.m_player.PosFire)
			{
				SItems.AddToInventory(m_item, 1, false, true);
				return false;
			}
		}
		else
		{
			// Otherwise gravity and the fast stream flags act on the item, with horizontal speed
			// clamped to ±2 and damped toward zero.
			m_speed.y -= 15 * G.m_simuDeltaTime;
			CCell	cell = SWorld.Grid[(int)m_pos.x, (int)m_pos.y];
			if (cell.HasFlag(CCell.Flag_StreamLFast))
				m_speed.x -= 6 * G.m_simuDeltaTime;
			if (cell.HasFlag(CCell.Flag_StreamRFast))
				m_speed.x += 6 * G.m_simuDeltaTime;
			m_speed.x = Mathf.Clamp(m_speed.x, -2, 2);
			Vector2	np = m_pos + m_speed * G.m_simuDeltaTime;
			np = SMisc.Clamp(np, Vector2.one, (Vector2)SWorld.Gs);
			// test de collision sol avec une cellule derrière
			if (m_speed.x > 0 && SWorld.Grid[(int)(np.x + 0.25f), (int)m_pos.y].IsPassable())
				m_pos.x = np.x;
			else if (m_speed.x < 0 && SWorld.Grid[(int)(np.x - 0.25f), (int)m_pos.y].IsPassable())
				m_pos.x = np.x;
			// Falling stops on a block or platform a quarter cell below, while upward motion
			// always passes.
			if (m_speed.y > 0 || !SWorld.Grid[(int)np.x, (int)(np.y - 0.25f)].IsContentBlockOrPlat())
				m_pos.y = np.y;
			else
				m_speed.y = 0;
			m_speed.x = Mathf.MoveTowards(m_speed.x, 0, G.m_simuDeltaTime);
		}
		// A negative duration turns off both the expiry and the lava check.
		if (m_item.m_pickupDuration >= 0 && GVars.m_simuTimeD > m_creationTime + m_item.m_pickupDuration)
			return false;
		if (m_item.m_pickupDuration >= 0 && SWorld.Grid[(int)m_pos.x, (int)m_pos.y].IsLava(0.7f))
			return false;
		return true;
	}
}
