// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CUnitBoss : CUnitMonster
{
    public CUnitBoss(CUnitBoss.CDesc uDesc, Vector2 pos) : base(uDesc, pos) { }
    protected CUnitDefense m_lastDefenseAttacker;
    public CUnitBoss.CDesc UDesc { get; }
    public class CDesc : CUnitMonster.CDesc
    {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot, Rect zoneHome, Rect zoneDetect, Rect zonePursuit) : base(tier, speed, size, hpMax, armor, attackDesc, tiles, loot) { }
        public Rect m_zoneHome;
        public Rect m_zonePursuit;
    }
}
