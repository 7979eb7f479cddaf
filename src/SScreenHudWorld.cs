/*
 * Draws the in-world HUD on every update: flashing air, health and jetpack bars above the player,
 * damage bars over hurt monsters and visible defense tiles, teleporter link arrows, use and mode
 * tips at the activable item, floating pop texts, the ship AI message bubble and the rocket
 * progress percentage. Pop texts are queued by AddPopText and animated against Time.time. The ship
 * message is prepared by ShowShipMessage and timed against GVars.SimuTime. No per-element state
 * survives a frame except the pop text list and the ship message fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class SScreenHudWorld : SSingletonScreen<SScreenHudWorld>
{
    /// <summary>
    /// Lifetime of a pop text in seconds; it also serves as the ship message duration until
    /// ShowShipMessage sets one.
    /// </summary>
    const float m_popTextDuration = 1.0f;
    /// <summary>
    /// Word-wrap width for ship messages; the bubble rectangle adds 10 to it.
    /// </summary>
    const float m_shipTextWidth = 350;

    public Sprite       m_spShipMessages;
    public Sprite       m_spShipMessagesTold;
    
    GUIStyle            m_popTextGuiStyle;
    int                 m_popTextCount = 0;
    public enum PopTextType { DamageOnPlayer, DamageOnMonsters, Bonus, Craft, Shield };
    public List<CPopText> m_popTexts = new List<CPopText>();
    float               m_shipTextHeight;
    string              m_shipText = string.Empty;
    /// <summary>
    /// With float.MinValue the elapsed time in OnUpdate is huge, so nothing is shown before the
    /// first ShowShipMessage call.
    /// </summary>
    float               m_shipTextStartTime = float.MinValue;
    float               m_shipTextDuration = m_popTextDuration;
    bool                m_shipTextAlreadyTold = false;

    public class CPopText
    {
        public string               m_text;
        public Vector2              m_startPos;
        public float                m_startTime;
        public Vector2              m_speed;
        public PopTextType          m_type;
        
        public CPopText(string text, Vector2 pos, PopTextType type)
        {
            m_text = text;
            m_startPos = pos;
            m_type = type;
            m_startTime = Time.time;
            // Both ranges use the int overload, whose upper bound is exclusive, so horizontal
            // speed is one of -2..1 and vertical speed is 4 or 5.
            m_speed = new Vector2(Random.Range(-2, 2), Random.Range(4, 6));
        }
    };
    
    public void ShowShipMessage(string textId, float duration, bool alreadyTold)
    {
        m_shipTextStartTime = GVars.SimuTime;
        m_shipTextDuration = duration;
        // Word wrapping also writes the wrapped height into m_shipTextHeight, which sizes the
        // bubble in OnUpdate.
        m_shipText = CMesh<CMeshText>.Get(this).WordWrapGuiText(m_shipTextWidth, out m_shipTextHeight, SLoc.GetText(textId), 20f, EAnchor.UpperCenter, FontStyle.Normal, TextAlignment.Center);
        m_shipTextAlreadyTold = alreadyTold;
    }
    
    public void AddPopText(string text, Vector2 pos, PopTextType type)
    {
        m_popTexts.Add(new CPopText(text, pos, type));
        ++m_popTextCount;
    }

    public void Clean()
    {
        m_popTexts.Clear();
    }

    protected override void OnInit()
    {
        m_popTextGuiStyle = new GUIStyle();
        m_popTextGuiStyle.font = G.m_main.m_font;
        m_popTextGuiStyle.alignment = TextAnchor.MiddleCenter;
    }

    protected override void OnUpdate()
    {
        float air = G.m_player.GetAir();
        // The air bar appears below 90% air; below 20% it blinks, visible during the first 0.25 s
        // of every 0.5 s.
        if (air < 0.9f && !SGame.CinematicNoUINorSave)
        {
            if (air > 0.2f || Time.time % 0.5f < 0.25f)
            {
                if (G.m_player.IsAlive())
                {
                    Vector2 airBarPos = G.m_player.Pos + Vector2.up * 1.1f;
                    // The black backdrop is 1.04 wide. The fill is air wide and shifted left by (1
                    // - air) * 0.5 so its left edge stays fixed: with air 0.6 the fill is 0.6 wide
                    // and its centre sits 0.2 left.
                    CMesh<CMeshSprite>.Get("Units").Draw(airBarPos, new Vector2(1.04f, 0.15f), SMain.Inst.m_spriteWhite, Color.black);
                    CMesh<CMeshSprite>.Get("Units").Draw(airBarPos - Vector2.right * (1f - air) * 0.5f, new Vector2(air, 0.11f), SMain.Inst.m_spriteWhite, GColors.Get(GColors.Enum.BlueLight));
                }
            }
        }
        float ratio = G.m_player.GetHp() / G.m_player.GetHpMax();
        // The health bar only shows under 30% and blinks, visible 0.2 s of every 0.4 s.
        if (ratio < 0.3f && !SGame.CinematicNoUINorSave && Time.time % 0.4f < 0.2f && G.m_player.IsAlive())
        {
            Vector2 barPos = G.m_player.Pos + Vector2.up * 1.3f;
            CMesh<CMeshSprite>.Get("Units").Draw(barPos, new Vector2(1.04f, 0.15f), SMain.Inst.m_spriteWhite, Color.black);
            CMesh<CMeshSprite>.Get("Units").Draw(barPos - Vector2.right * (1f - ratio) * 0.5f, new Vector2(ratio, 0.11f), SMain.Inst.m_spriteWhite, Color.red);
        }
        float jetpackEnergy = G.m_player.GetJetpackEnergy();
        // The jetpack bar needs a jetpack in the item bar and is hidden when energy is full.
        if (jetpackEnergy < 1f && !SGame.CinematicNoUINorSave && G.m_player.IsAlive() && SItems.GetBestOfGroupInBar("Jetpack") != null)
        {
            Vector2 barPos = G.m_player.Pos + Vector2.up * 1.5f;
            CMesh<CMeshSprite>.Get("Units").Draw(barPos, new Vector2(1.04f, 0.15f), SMain.Inst.m_spriteWhite, Color.black);
            CMesh<CMeshSprite>.Get("Units").Draw(barPos - Vector2.right * (1f - jetpackEnergy) * 0.5f, new Vector2(1f * jetpackEnergy, 0.11f), SMain.Inst.m_spriteWhite, new Color(1f, 0.8f, 0f));
        }
        for (int i = 0; i < G.m_units.Count; i++)
        {
            CUnitMonster monster = G.m_units[i] as CUnitMonster;
            if (monster != null && monster.IsAlive())
            {
                // Only damaged monsters get a bar, sized to the monster's width and placed 0.2
                // above its height.
                if (monster.GetHp() != monster.GetHpMax())
                {
                    ratio = monster.GetHp() / monster.GetHpMax();
                    Vector2 size = monster.UDesc.m_size;
                    Vector2 barPos = monster.Pos + Vector2.up * (size.y + 0.2f);
                    CMesh<CMeshSprite>.Get("Units").Draw(barPos, new Vector2(size.x + 0.04f, 0.15f), SMain.Inst.m_spriteWhite, Color.black);
                    CMesh<CMeshSprite>.Get("Units").Draw(barPos - Vector2.right * (size.x - size.x * ratio) * 0.5f, new Vector2(size.x * ratio, 0.11f), SMain.Inst.m_spriteWhite, Color.red);
                }
            }
        }
        // Tile bounds are the camera rectangle widened by one tile on each side, clamped to the
        // grid; tmax is excluded by the loops' strict "<".
        int2 tmin = new int2(Mathf.Max(0, Mathf.FloorToInt(G.m_camMin.x) - 1), Mathf.Max(0, Mathf.FloorToInt(G.m_camMin.y) - 1));
        // For example, camera x from 10.3 to 20.7 gives tmin.x 9 and tmax.x 22, so columns 9
        // through 21 are scanned.
        int2 tmax = new int2(Mathf.Min(G.m_gs.x, Mathf.FloorToInt(G.m_camMax.x) + 2), Mathf.Min(G.m_gs.y, Mathf.FloorToInt(G.m_camMax.y) + 2));
        for (int x = tmin.x; x < tmax.x; x++)
        {
            for (int y = tmin.y; y < tmax.y; y++)
            {
                CItem_Defense defense = SWorld.Grid[x, y].GetContent() as CItem_Defense;
                if (defense != null && SWorld.Grid[x, y].m_contentHP != defense.m_hpMax)
                {
                    // The float cast makes the division fractional even when both operands are
                    // integers.
                    ratio = (float)SWorld.Grid[x, y].m_contentHP / defense.m_hpMax;
                    Vector2 defenseSize = Vector2.one;
                    // Defenses are treated as one tile: the bar is centred on the tile column and
                    // sits 0.1 above its top.
                    Vector2 barPos = new Vector2(x + 0.5f, y + defenseSize.y + 0.1f);
                    CMesh<CMeshSprite>.Get("Units").Draw(barPos, new Vector2(defenseSize.x + 0.04f, 0.15f), SMain.Inst.m_spriteWhite, Color.black);
                    CMesh<CMeshSprite>.Get("Units").Draw(barPos - Vector2.right * (defenseSize.x - defenseSize.x * ratio) * 0.5f, new Vector2(defenseSize.x * ratio, 0.11f), SMain.Inst.m_spriteWhite, Color.red);
                }
            }
        }
        // Teleporter 0 is the origin: a link and arrow head are drawn from it to each other
        // teleporter.
        if (CItem_MachineTeleport.TeleportersPos.Count != 0)
        {
            List<int2> teleportersPos = CItem_MachineTeleport.TeleportersPos;
            CAssetSprite teleporterArrow = SResources.GetSprite("particles/particles", "forces_arrow_head");
            Vector2 teleporterArrowOrigin = (Vector2)teleportersPos[0] + Vector2.one * 0.5f;
            for (int t = 1; t < teleportersPos.Count; t++)
            {
                Vector2 delta = teleportersPos[t] - teleportersPos[0];
                Vector2 teleportersArrowPos = CItem_MachineTeleport.GetTeleportersArrowPos(t);
                float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
                // One unit is taken off the link length so it stops short of both ends.
                float length = (teleportersArrowPos - teleporterArrowOrigin).magnitude - 1f;
                float thickness = 0.1f;
                Vector2 linkCenter = teleporterArrowOrigin + (teleportersArrowPos - teleporterArrowOrigin) / 2f;
                // Each link is blue when the destination tile is powered and white otherwise.
                Color color = GColors.Get(SWorld.Grid[teleportersPos[t].x, teleportersPos[t].y].IsPowered() ? GColors.Enum.BlueLight : GColors.Enum.White);
                CMesh<CMeshSprite>.Get("World").Draw(linkCenter, new Vector2(length, thickness), SMain.Inst.m_spriteWhite, Color.black, angle);
                CMesh<CMeshSprite>.Get("World").Draw(linkCenter, new Vector2(length - 0.05f, thickness - 0.05f), SMain.Inst.m_spriteWhite, color, angle);
                // The arrow head is pulled back half a unit along the direction toward the origin.
                CMesh<CMeshSprite>.Get("World").Draw(teleportersArrowPos - delta.normalized * 0.5f, 1f, teleporterArrow.Sprite, color, angle);
            }
        }
        Vector2 activableItemPos = SItems.ActivableItemPos;
        // A zero position means there is no activable item.
        if (activableItemPos != Vector2.zero && !SGame.CinematicNoUINorSave && !SScreenHud.m_hideUIOption)
        {
            Vector2 tipsPos = SMisc.WorldToGuiPoint(activableItemPos - Vector2.one * 0.5f);
            // Mode tips only appear when no teleporters exist and the item is either the ship AI
            // with a drone present or a mode-changeable item. Their presence shrinks both tips
            // from size 20 to 15.
            bool showModeTips = CItem_MachineTeleport.TeleportersPos.Count == 0 && ((activableItemPos == SShipAI.GetAiPos() && SShipAI.DroneUnit != null) || (SItems.ActivableItem != null && SItems.ActivableItem.m_isModeChangeable));
            float tipsTextSize = showModeTips ? 15 : 20;
            CMesh<CMeshText>.Get(this).DrawGui(SLoc.GetText("USE_TIPS"), tipsPos, tipsTextSize, EAnchor.LowerLeft);
            // Each tip is drawn twice: a plain copy, then a red copy offset by (-1.5, +1.5) GUI
            // units.
            CMesh<CMeshText>.Get(this).DrawGui(SLoc.GetText("USE_TIPS"), new Vector2(tipsPos.x - 1.5f, tipsPos.y + 1.5f), tipsTextSize, EAnchor.LowerLeft, GColors.Get(GColors.Enum.Red));
            if (showModeTips)
            {
                CMesh<CMeshText>.Get(this).DrawGui(SLoc.GetText("MODE_TIPS"), tipsPos + Vector2.right * 20f, tipsTextSize, EAnchor.LowerLeft);
                CMesh<CMeshText>.Get(this).DrawGui(SLoc.GetText("MODE_TIPS"), new Vector2(tipsPos.x - 1.5f + 20f, tipsPos.y + 1.5f), tipsTextSize, EAnchor.LowerLeft, GColors.Get(GColors.Enum.Red));
            }
        }
        // Expired texts are removed before drawing, so progress below never exceeds 1 for a kept
        // entry.
        m_popTexts.RemoveAll((CPopText x) => Time.time > x.m_startTime + m_popTextDuration);
        for (int i = 0; i < m_popTexts.Count; i++)
        {
            float progress = Mathf.Clamp01((Time.time - m_popTexts[i].m_startTime) / m_popTextDuration);
            // The path is a parabola. With speed (1, 5) at progress 0.5 the offset is (0.5, 0.75),
            // and at progress 1 it is (1, -2), so the text rises and then falls.
            Vector3 worldPos = m_popTexts[i].m_startPos + m_popTexts[i].m_speed * progress - 7f * progress * progress * Vector2.up;
            if (m_popTexts[i].m_type == PopTextType.Bonus)
            {
                // Bonus texts instead rise straight up at 0.6 of their vertical speed without
                // falling.
                worldPos = m_popTexts[i].m_startPos + Vector2.up * m_popTexts[i].m_speed.y * progress * 0.6f;
            }
            Vector2 guiPos = SMisc.WorldToGuiPoint(worldPos);
            // Alpha runs from 2 at spawn down to 0 at expiry and reaches 1 at the halfway point.
            Color colorAlphaModified = GetColorAlphaModified(new Color(0f, 0f, 0f, 2f - 2f * progress));
            CMesh<CMeshText>.Get(this).DrawGui(m_popTexts[i].m_text, guiPos, 25f, EAnchor.Center, colorAlphaModified);
            switch (m_popTexts[i].m_type)
            {
                case PopTextType.Bonus:
                    colorAlphaModified = new Color(0f, 0.7f, 0f, 2f - 2f * progress);
                    break;
                case PopTextType.DamageOnPlayer:
                    colorAlphaModified = new Color(1f, 0f, 0f, 2f - 2f * progress);
                    break;
                case PopTextType.DamageOnMonsters:
                    colorAlphaModified = new Color(1f, 0.5f, 0f, 2f - 2f * progress);
                    break;
                case PopTextType.Shield:
                    // Shield texts use a fixed colour from SMisc.GetColor rather than a
                    // progress-based alpha.
                    colorAlphaModified = SMisc.GetColor(0x5E9C98U);
                    break;
                default:
                    colorAlphaModified = new Color(1f, 1f, 1f, 2f - 2f * progress);
                    break;
            }
            colorAlphaModified = GetColorAlphaModified(colorAlphaModified);
            // The coloured copy is drawn offset by (-2, +2) from the black copy.
            CMesh<CMeshText>.Get(this).DrawGui(m_popTexts[i].m_text, new Vector2(guiPos.x - 2f, guiPos.y + 2f), 25f, EAnchor.Center, colorAlphaModified);
        }
        // The ship message runs on simulation time, unlike pop texts, which use Time.time.
        float elapsed = GVars.SimuTime - m_shipTextStartTime;
        if (elapsed > 0f && elapsed < m_shipTextDuration)
        {
            // Alpha ramps in over the first third of a second and out over the last third. With a
            // 4 s duration, elapsed 0.1 gives 0.3 and elapsed 2 gives 1.
            float alpha = Mathf.Clamp01(elapsed * 3f) * Mathf.Clamp01((m_shipTextDuration - elapsed) * 3f);
            Vector2 aiGuiPos = SMisc.WorldToGuiPoint(SShipAI.GetAiPos());
            // The bubble is anchored 50 left and 30 along y from the AI's GUI point. The wrapped
            // text height plus 27 sets its height.
            Rect rect = new Rect(aiGuiPos.x - 50f, aiGuiPos.y + 30f, m_shipTextWidth + 10f, m_shipTextHeight + 27f);
            // Already-told messages use a separate sprite with a dimmer bubble shade and lighter
            // grey text.
            float shade = m_shipTextAlreadyTold ? 0.8f : 1f;
            CMeshSprite.DrawGuiSpliced(this, false, rect, m_shipTextAlreadyTold ? m_spShipMessagesTold : m_spShipMessages, new Color(shade, shade, shade, alpha));
            Vector2 textPos = new Vector2(rect.x + 0.5f * rect.width, rect.yMax - 5f);
            shade = m_shipTextAlreadyTold ? 0.5f : 0.3f;
            CMesh<CMeshText>.Get(this).DrawGui(m_shipText, textPos, 20f, EAnchor.UpperCenter, new Color(shade, shade, shade, alpha));
        }
        // -1 means no rocket text; activation time takes priority over enter time.
        int rocketPercent = -1;
        if (GVars.m_cinematicRocketActivationTime > 0f)
        {
            // The activation phase maps 0 to 150 s onto 0 to 50%: 75 s gives 25.
            rocketPercent = (int)Mathf.Clamp(50f * (GVars.SimuTime - GVars.m_cinematicRocketActivationTime) / 150f, 0f, 50f);
        }
        else if (GVars.m_cinematicRocketEnterTime > 0f)
        {
            // The enter phase maps 0 to 150 s onto 51 to 100%: 75 s gives 51 + 24.5 = 75.5,
            // truncated to 75.
            rocketPercent = (int)Mathf.Clamp(51f + 49 * (GVars.SimuTime - GVars.m_cinematicRocketEnterTime) / 150f, 51f, 100f);
        }
        if (rocketPercent >= 0)
        {
            // A dedicated text is used once activation reaches its 50% cap.
            bool halfway = GVars.m_cinematicRocketActivationTime > 0f && rocketPercent == 50;
            Vector2 rocketGuiPos = SMisc.WorldToGuiPoint(GVars.m_cinematicRocketPos + Vector2.up * 0.75f);
            CMesh<CMeshText>.Get(this).DrawGui(SLoc.GetText(halfway ? "ROCKET_50P" : "ROCKET_XXP", false, (float)rocketPercent), rocketGuiPos, 20f, EAnchor.LowerCenter);
            // As with the tips, a red copy is drawn offset by (-1.5, +1.5).
            CMesh<CMeshText>.Get(this).DrawGui(SLoc.GetText(halfway ? "ROCKET_50P" : "ROCKET_XXP", false, (float)rocketPercent), rocketGuiPos + new Vector2(-1.5f, 1.5f), 20f, EAnchor.LowerCenter, GColors.Get(GColors.Enum.Red));
        }
    }
}
