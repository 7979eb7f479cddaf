/*
 * Collects on-screen debug messages and per-id timings. BeginFPS stores a Stopwatch timestamp, and
 * EndFPS adds either the elapsed seconds or a given value to that id's sum and count. UpdateFPS,
 * called once per frame, turns these into averages after each full second of real time. DebugOnGui
 * then draws the messages, adding the frame rate and timings only when G.m_debug is set.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Debug overlay: messages shown on screen (also logged), and timings measured by id between
/// BeginFPS and EndFPS, averaged each second with the frame rate and shown in debug mode.
/// </summary>
public class SScreenDebug : SSingletonScreen<SScreenDebug>
{
    class CTiming
    {
        /// <summary>
        /// m_start is in Stopwatch ticks while m_sum is in seconds; m_nb counts the measures since
        /// the last report.
        /// </summary>
        public long m_start;
        public float m_sum;
        public int m_nb;
    }

    List<string> m_messages = new List<string>();
    Dictionary<string, CTiming> m_timings = new Dictionary<string, CTiming>();
    string m_fpsText = string.Empty;
    int m_frames;
    float m_fpsStartTime;

    public void AddDebugMessage(string message)
    {
        UnityEngine.Debug.Log("- " + message + "\n");
        // Messages are only ever added in this class, so the on-screen list keeps growing.
        m_messages.Add(message);
    }

    public void DebugOnGui()
    {
        string text = string.Join("\n", m_messages);
        if (G.m_debug)
            text += "\n" + m_fpsText;
        if (text.Trim() != string.Empty)
            CMesh<CMeshText>.Get(this, false).DrawGui(text, new Vector2(10, G.m_screenGuiSize.y - 10), 20, EAnchor.UpperLeft, Color.white, FontStyle.Normal, TextAlignment.Left, false);
    }

    CTiming GetTiming(string id)
    {
        CTiming timing;
        if (!m_timings.TryGetValue(id, out timing))
            m_timings[id] = timing = new CTiming();
        return timing;
    }

    public void BeginFPS(string id)
    {
        GetTiming(id).m_start = Stopwatch.GetTimestamp();
    }

    public void EndFPS(string id)
    {
        EndFPS(id, (float)(Stopwatch.GetTimestamp() - GetTiming(id).m_start) / Stopwatch.Frequency);
    }

    /// <summary>
    /// Adds a measure in seconds.
    /// </summary>
    public void EndFPS(string id, float value)
    {
        CTiming timing = GetTiming(id);
        timing.m_sum += value;
        timing.m_nb++;
    }

    public void UpdateFPS()
    {
        m_frames++;
        float duration = G.m_timeReal - m_fpsStartTime;
        // Reports wait for at least one second, and the frames counted meanwhile are averaged over
        // the true elapsed span. For example, 120 frames over 2.0 s show FPS 60, and a sum of 0.03
        // s over 3 measures shows 10.00 ms.
        if (duration < 1)
            return;
        m_fpsText = "FPS: " + Mathf.RoundToInt(m_frames / duration);
        foreach (KeyValuePair<string, CTiming> pair in m_timings)
        {
            m_fpsText += "\n" + pair.Key + ": " + (pair.Value.m_nb > 0 ? 1000 * pair.Value.m_sum / pair.Value.m_nb : 0).ToString("0.00") + " ms";
            pair.Value.m_sum = 0;
            pair.Value.m_nb = 0;
        }
        m_frames = 0;
        m_fpsStartTime = G.m_timeReal;
    }
}
