/*
 * Creates bullets in the shared G.m_bullets list and advances them each simulation step, dropping
 * any whose Update returns false.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public class SBullets : SSingleton<SBullets>
{
    public void FireBullet(CAttackDesc attackDesc, CUnit attacker, Vector2 firePos, Vector2 aimedPos)
    {
        Vector2 delta = aimedPos - firePos;
        // Heading in radians from the fire point to the aim point, e.g. a delta of (0, 1) gives
        // π/2.
        float angle = Mathf.Atan2(delta.y, delta.x);
        CBullet bullet = new CBullet(attackDesc, attacker, firePos, angle, aimedPos);
        G.m_bullets.Add(bullet);
    }

    public void CleanAll()
    {
        G.m_bullets.Clear();
    }

    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnUpdateSimu()
    {
        // Actors.

        for (int i = 0; i < G.m_bullets.Count; i++)
        {
            if (G.m_bullets[i] != null)
            {
                if (!G.m_bullets[i].Update())
                {
                    // Nulling here and calling RemoveAll after the loop keeps indices stable while
                    // iterating.
                    G.m_bullets[i] = null;
                }
            }
        }

        G.m_bullets.RemoveAll(x => x == null);
    }
}
