// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CItem_Weapon : CItem
{
    public CItem_Weapon() : base(null, null) { }
    public bool IsInCooldown() => default;
}
