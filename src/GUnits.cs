// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class GUnits
{
    public static List<CUnit.CDesc> UDescs;
    public static CUnitPlayer.CDesc player;
    public static CUnit.CDesc defense;
    public static CUnit.CDesc drone;
    public static CUnit.CDesc droneCombat;
    public static CUnit.CDesc droneWar;
    public static CUnit.CDesc fireflyExplosive;
    public static CUnitMonster.CDesc fishBlack;
    public static CUnitMonster.CDesc batBlack;
    public static CUnit.CDesc lavaBat;
    public static CUnit.CDesc lavaAnt;
    public static CUnit.CDesc balrogMini;
    public static CUnit.CDesc particleBird;
    public static CUnit.CDesc particleBird2;
    public static CUnit.CDesc particleGround;
    public static CUnit.CDesc antClose;
    public static CUnit.CDesc antDist;
    public static CUnit.CDesc shark;
    public static CUnit.CDesc dwellerBlack;
    public static CUnit.CDesc houndBlack;
    public static CUnit.CDesc bat;
    public static CUnit.CDesc hound;
    public static CUnit.CDesc dweller;
    public static CUnit.CDesc fireflyRed;
    public static CUnit.CDesc firefly;
    public static CUnit.CDesc fireflyBlack;
    public static CUnit.CDesc fish;
}
