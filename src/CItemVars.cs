/*
 * Holds an item's per-use state as typed properties plus a bag of floats keyed by name. Reset
 * restores every field to its empty or "never" value; the constructor runs it, and Load runs it
 * before reading. Save writes only a subset of the fields followed by the whole bag, so any field
 * not in the stream comes back at its Reset value after Load.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Runtime values of one item (cooldowns, shield, heating, named values). Times are simulation
/// times; float.MinValue means "never".
/// </summary>
public class CItemVars
{
    Dictionary<string, float> m_vars = new Dictionary<string, float>();

    public float TimeLastUse { get; set; }
    public float TimeActivation { get; set; }
    public float ShieldValue { get; set; }
    public float ShieldLastHitTime { get; set; }
    public float ShieldLastHitAngle { get; set; }
    public List<Vector2> ItemsDetectedPos { get; set; }
    public bool IsPassiveItemOn { get; set; }
    public float Heating { get; set; }
    public int ZF0TargetId { get; set; }
    public float ZF0TargetLastTimeHit { get; set; }

    public CItemVars()
    {
        Reset();
    }

    /// <summary>
    /// A missing name returns defaultValue without adding an entry, so the bag grows only through
    /// SetVar.
    /// </summary>
    public float GetVar(string name, float defaultValue)
    {
        float value;
        return m_vars.TryGetValue(name, out value) ? value : defaultValue;
    }

    public void SetVar(string name, float value)
    {
        // Assigning through the indexer inserts or overwrites, so setting the same name twice
        // leaves one entry.
        m_vars[name] = value;
    }

    public void Reset()
    {
        TimeLastUse = float.MinValue;
        TimeActivation = float.MinValue;
        ShieldValue = 0;
        ShieldLastHitTime = float.MinValue;
        ShieldLastHitAngle = 0;
        ItemsDetectedPos = null;
        IsPassiveItemOn = false;
        Heating = 0;
        ZF0TargetId = -1;
        ZF0TargetLastTimeHit = float.MinValue;
        m_vars.Clear();
    }

    /// <summary>
    /// Load reads back exactly what Save writes, in the same order.
    /// </summary>
    public void Save(BinaryWriter w)
    {
        w.Write(TimeLastUse);
        w.Write(TimeActivation);
        w.Write(ShieldValue);
        w.Write(IsPassiveItemOn);
        w.Write(Heating);
        // The count comes before the pairs so Load knows how many to read. BinaryWriter writes
        // each key as a length-prefixed string.
        w.Write(m_vars.Count);
        foreach (var pair in m_vars)
        {
            w.Write(pair.Key);
            w.Write(pair.Value);
        }
    }

    public void Load(BinaryReader r)
    {
        Reset();
        TimeLastUse = r.ReadSingle();
        TimeActivation = r.ReadSingle();
        ShieldValue = r.ReadSingle();
        IsPassiveItemOn = r.ReadBoolean();
        Heating = r.ReadSingle();
        int nb = r.ReadInt32();
        for (int i = 0; i < nb; i++)
            m_vars[r.ReadString()] = r.ReadSingle();
    }
}
