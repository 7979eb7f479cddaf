// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SSingletonMono<T> : MonoBehaviour where T : SSingletonMono<T>
{
    public static T Inst { get; }
}
