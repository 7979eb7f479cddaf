// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SMiscCols
{
    public static Vector2 CheckCol_SegmentGround(Vector2 from, Vector2 to) => default;
    public static Vector2 CheckCol_UnitMovingCircle(CUnit unit, Vector2 from, Vector2 to, float radius) => default;
}
