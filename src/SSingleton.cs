// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SSingleton<T> where T : SSingleton<T>, new()
{
    public static T m_instance;
    public static T Inst { get; }
    public void InitBase() { }
    public void UpdateBase() { }
    public void UpdateSimuBase() { }
    protected virtual void OnInit() { }
    protected virtual void OnUpdate() { }
    protected virtual void OnUpdateSimu() { }
}
