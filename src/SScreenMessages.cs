/*
 * Shows timed floating text messages and a full-screen black cinematic overlay whose alpha follows
 * SGame.CinematicBlackAlpha. AddMessage queues each message stamped with its start time. Each
 * OnUpdate drops expired messages and draws the rest at the parent's center plus their offset:
 * first a black outline, then colored text shifted 2 units left and up. Alpha comes from fade-in
 * and fade-out ramps.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class SScreenMessages: SSingletonScreen<SScreenMessages>
{
    public CGuiBitmap m_bmpCinematicsBlack;

    public CGuiBasic m_guiMessagesParent;

    public enum MessageType
    {
        Red,
        Normal
    }
    public class CGuiMessage
    {
        public string m_text;
        public MessageType m_type;
        /// <summary>
        /// Offset from the center of m_guiMessagesParent.
        /// </summary>
        public Vector2 m_guiPosOffset;

        public float m_startTime;
        public float m_duration;
        public float m_fadein;
        public float m_fadeout;

        public CGuiMessage(string text, MessageType type, Vector2 guiPos, float duration, float fadein, float fadeout)
        {
            m_text = text;
            m_guiPosOffset = guiPos;
            m_startTime = SMain.Inst.GetTimeRealUpdated();
            m_type = type;

            m_duration = duration;
            m_fadein = fadein;
            m_fadeout = fadeout;
        }
    }
    private List<CGuiMessage> m_guiMessages = new List<CGuiMessage>();

    private GUIStyle m_guiTextGuiStyle;

    public SScreenMessages() {}

    public void AddMessage(string text, MessageType type = MessageType.Normal, Vector2 centerOffset = default(Vector2), float duration = 1.5f, float fadein = 0.1f, float fadeout = 0.3f)
    {
        m_guiMessages.Add(new CGuiMessage(text, type, centerOffset, duration, fadein, fadeout));
    }

    public void Clean()
    {
        m_guiMessages.Clear();
    }

    public void ClearMessages() { m_guiMessages.Clear(); }
    public int GetNbMessages() { return m_guiMessages.Count; }

    protected override void OnInit()
    {
        m_guiTextGuiStyle = new GUIStyle();
        m_guiTextGuiStyle.font = G.m_main.m_font;
        m_guiTextGuiStyle.alignment = TextAnchor.MiddleCenter;
    }

    protected override void OnUpdate()
    {
        m_bmpCinematicsBlack.SetVisible(SGame.CinematicBlackAlpha != 0);
        m_bmpCinematicsBlack.SetColor(new Color(0, 0, 0, SGame.CinematicBlackAlpha));

        // Text messages
        m_guiMessages.RemoveAll(x => G.m_timeReal > x.m_startTime + x.m_duration);

        for (int i = 0; i < m_guiMessages.Count; i++)
        {
            CGuiMessage message = m_guiMessages[i];

            // The product of two ramps. With fade-in 0.1, fade-out 0.3 and duration 1.5, alpha is
            // 0.5 at 0.05 s, 1 in the middle, and 0.5 at 1.35 s.
            float alpha = Mathf.Clamp01((G.m_timeReal - message.m_startTime) / message.m_fadein) *
                Mathf.Clamp01((message.m_startTime + message.m_duration - G.m_timeReal) / message.m_fadeout);

            Vector2 guiPos = m_guiMessagesParent.GetCenter() + message.m_guiPosOffset;
            // Outline
            CMesh<CMeshText>.Get(this, /*clear*/ false).DrawGui(message.m_text, guiPos, 30.0f, EAnchor.Center, GetColorAlphaModified(Color.black, 1 + (alpha - 1) * 2), FontStyle.Normal, TextAlignment.Center, /*clear=*/false);

            Color color;
            switch (message.m_type)
            {
                case MessageType.Normal:
                    color = GColors.Get(GColors.Enum.BlueLight);
                    break;
                case MessageType.Red:
                    color = GColors.Get(GColors.Enum.Red);
                    break;
                default:
                    color = Color.white;
                    break;
            }

            CMesh<CMeshText>.Get(this, /*clear*/ false).DrawGui(message.m_text, new Vector2(guiPos.x - 2, guiPos.y + 2), 30.0f, EAnchor.Center, GetColorAlphaModified(color, alpha), FontStyle.Normal, TextAlignment.Center, /*clear=*/false);
        }
    }

    protected override void OnPostUpdate()
    {
    }
}
