/*
 * Makes a monster that can crawl along walls, ceilings and background walls while following its
 * pathfinding direction. CDesc repaths every 0.5 s, lets the unit dive in water, and loads
 * wall-crawling run and fight sprites from tiles four columns to the right of the normal ones.
 * DrawMonster picks the sprite, flip and rotation from the solid cell it is next to, snapping the
 * drawn position onto that cell's centre line. UpdateMoveForces adds pathfinding forces on top of
 * the base monster movement.
 */
using UnityEngine;

public class CUnitWall : CUnitMonster
{
    //---------------------------------------------------------------
    public new class CDesc : CUnitMonster.CDesc
    {
        public CTile m_animRunWall;
        public CTile m_animFightWall;
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot) : base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot)
        {
            m_pfPeriod = 0.5f;
            m_canDive = true;
        }

        //---------------------------------------------------------------
        protected override void LoadSprites(string texture)
        {
            base.LoadSprites(texture);

            // Wall variants sit 4 tiles to the right of the normal animations and use 128-pixel
            // tiles.
            m_animRunWall  = new CTile(m_animRun.m_tileIndex.x + 4, m_animRun.m_tileIndex.y, m_animRun.m_nbImages, 128, 128);
            m_animFightWall = new CTile(m_animFight.m_tileIndex.x + 4, m_animFight.m_tileIndex.y, m_animFight.m_nbImages, 128, 128);
            LoadTileSprites(m_animRunWall,  texture);
            LoadTileSprites(m_animFightWall, texture);
        }
    }//class
    //---------------------------------------------------------------
    internal CUnitWall(CUnitWall.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
    }
    public new CDesc UDesc => m_uDesc as CDesc;
    //---------------------------------------------------------------
    protected override void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha)
    {
        CTile anim = defaultAnim;
        float zRot = 0;
        bool hFlip  = false;

        if (!m_isWalkingOnWalls)
        {
            hFlip = m_lookingDirection.x < 0;
        }
        else
        {
                // Order gives priority to floor, then ceiling, then right wall, then left wall;
                // the fractional position tests the unit is near that side of its cell.
                if (Pos.y % 1 < 0.2f && !SWorld.Grid[PosCell.x, PosCell.y - 1].IsPassable())
                {
                    hFlip = m_lookingDirection.x < 0;
                    zRot = 0;
                    pos.y = PosCell.y + 0.5f;
                }
                else if (Pos.y % 1 + UDesc.m_size.y > 0.8f && !SWorld.Grid[PosCell.x, PosCell.y + 1].IsPassable())
                {
                    hFlip = m_lookingDirection.x > 0;
                    // On the ceiling the sprite is turned upside down, so the flip test is
                    // inverted to keep it facing the right way.
                    zRot = Mathf.PI;
                    pos.y = PosCell.y + 0.5f;
                }
                else if (Pos.x % 1 + 0.5f * UDesc.m_size.x > 0.7f && SWorld.Grid[PosCell.x + 1, PosCell.y].IsContentBlock())
                {
                    hFlip = m_lookingDirection.y < 0;
                    zRot = Mathf.PI * 0.5f;
                    pos.x = PosCell.x + 0.5f;
                }
                else if (Pos.x % 1 - 0.5f * UDesc.m_size.x < 0.3f && SWorld.Grid[PosCell.x - 1, PosCell.y].IsContentBlock())
                {
                    hFlip = m_lookingDirection.y > 0;
                    zRot = Mathf.PI * 1.5f;
                    pos.x = PosCell.x + 0.5f;
                }
                else if (!SWorld.Grid[PosCell.x, PosCell.y].HasBgSurfaceOrBackwall())
                {
                    hFlip = m_lookingDirection.x < 0;
                }
                else
                {
                    if (ReferenceEquals(anim, UDesc.m_animRun)) anim = UDesc.m_animRunWall;
                    else if (ReferenceEquals(anim, UDesc.m_animFight)) anim = UDesc.m_animFightWall;
                    // Crawling on a background surface, the sprite rotates to point along the
                    // looking direction.
                    zRot = Mathf.Atan2(GetLookingDirection().y, GetLookingDirection().x);
                }

        }

        CMesh<CMeshSprite>.Get("Units").DrawTile(anim, frame, pos, hFlip, zRot, 1, alpha);
    }
    protected override void UpdateMoveForces()
    {
        base.UpdateMoveForces();

        // Pathfinding forces run at full strength only when aggressive with a direction, otherwise
        // at 70%.
        float pathfindingMult = m_isAggressive && m_pfDir != Vector2.zero ? 1f : 0.7f;
        if (m_speed.magnitude < m_uDesc.m_speedMax)
        {
            // Small horizontal components between 0.1 and 0.4 are raised to 0.5 with the same
            // sign; e.g. 0.2 becomes 0.5 while 0.05 and 0.8 are kept.
            float forceX = Mathf.Abs(m_pfDir.x) > 0.1f && Mathf.Abs(m_pfDir.x) < 0.4f ? (0.5f * Mathf.Sign(m_pfDir.x)) : m_pfDir.x;
            m_forces.x += forceX * 20f * G.m_simuDeltaTime * pathfindingMult;

            // Vertical pathfinding force only applies with support from the ground or a wall.
            if (m_onGround || m_isWalkingOnWalls)
            {
                m_forces.y += m_pfDir.y * 20f * G.m_simuDeltaTime * pathfindingMult;
            }
        }

        // Divers add downward force in water while the path points down and the sink speed is
        // below the top speed.
        if (m_isInWater && m_pfDir.y < 0 && m_speed.y > -m_uDesc.m_speedMax && UDesc.m_canDive)
        {
            m_forces.y -= (20f * G.m_simuDeltaTime);
        }
    }
}//class
