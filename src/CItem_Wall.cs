// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CItem_Wall : CItemCell
{
    public CItem_Wall() : base(null, null, 0, 0, default) { }
    public CItem_Wall.Type m_type;
    public float m_forceResist;
    public float m_weight;
    public CTile m_tileDoorClosed;
    public enum Type
    {
        Backwall,
    }
}
