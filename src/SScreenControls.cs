using System;
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Key bindings (SInputs.m_inputs), one row each with its two keys. A click on a key waits for the
/// next key pressed (Escape cancels) and saves the bindings; Defaults restores and saves them.
/// </summary>
public class SScreenControls : SSingletonScreen<SScreenControls>
{
    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiScroll m_scrollKeys;
    public CGuiButton m_btDefaults;
    public CGuiButton m_btBack;

    /// <summary>
    /// Key buttons: binding i, key slot k at index 2*i+k.
    /// </summary>
    public List<CGuiButton> m_btKeys = new List<CGuiButton>();

    static KeyCode[] m_keyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
    int m_waitedKey = -1;

    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnInit()
    {
        // Rows are 60 apart: name on the left, then the two key buttons.
        CGui rows = m_scrollKeys.GetScrollChild();
        for (int i = 0; i < SInputs.m_inputs.Count; i++)
        {
            new CGuiText(this, rows, EAnchor.UpperLeft, 20, -30 - 60 * i, EAnchor.MiddleLeft, SInputs.m_inputs[i].m_name, 36, GColors.Enum.Blue);
            for (int k = 0; k < 2; k++)
                m_btKeys.Add(new CGuiButton(this, rows, EAnchor.UpperLeft, 420 + 270 * k, -30 - 60 * i, EAnchor.MiddleLeft) { m_width = 250, m_height = 54 });
        }
        m_scrollKeys.m_zoneHeight = 60 * SInputs.m_inputs.Count;
    }

    protected override void OnActivate()
    {
        m_waitedKey = -1;
        Refresh();
    }

    protected override void OnUpdate()
    {
        if (m_waitedKey >= 0)
        {
            for (int i = 0; i < m_keyCodes.Length; i++)
            {
                if (m_keyCodes[i] != KeyCode.None && Input.GetKeyDown(m_keyCodes[i]))
                {
                    if (m_keyCodes[i] != KeyCode.Escape)
                    {
                        SInputs.m_inputs[m_waitedKey / 2].m_keyCodes[m_waitedKey % 2] = m_keyCodes[i];
                        SInputs.SaveInputs();
                    }
                    m_waitedKey = -1;
                    Refresh();
                    break;
                }
            }
            return;
        }

        for (int i = 0; i < m_btKeys.Count; i++)
        {
            if (m_btKeys[i].IsClicked())
            {
                m_waitedKey = i;
                m_btKeys[i].SetText(SLoc.GetText("CONTROLS_PRESS_KEY"), true);
            }
        }
        if (m_btDefaults.IsClicked())
        {
            SInputs.SetDefaultInputs();
            SInputs.SaveInputs();
            Refresh();
        }
        if (m_btBack.IsClicked() || SInputs.IsEscapePressedInScreen(this))
        {
            Deactivate();
        }
    }

    void Refresh()
    {
        for (int i = 0; i < m_btKeys.Count; i++)
        {
            KeyCode key = SInputs.m_inputs[i / 2].m_keyCodes[i % 2];
            m_btKeys[i].SetText(key == KeyCode.None ? "-" : key.ToString(), true);
        }
    }
}
