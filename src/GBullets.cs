// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class GBullets
{
    public static CBulletDesc flamethrower;
    public static CBulletDesc zf0bullet;
    public static CBulletDesc rocket;
    public static CBulletDesc grenade;
}
