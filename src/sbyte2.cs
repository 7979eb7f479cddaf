// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public struct sbyte2
{
    public static explicit operator sbyte2(int2 v) => default;
    public static explicit operator int2(sbyte2 v) => default;
}
