// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SDisplay : SSingleton<SDisplay>
{
    public static int m_sortingOrder;
    public CGui GetFocus() => default;
    public void AskForFocus(CGui gui) { }
}
