/*
 * Polls the three difficulty buttons each frame and highlights the chosen one along with its
 * localized description. When Start is clicked, it passes the chosen index to SGame.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// New game: pick one of the difficulties 0..2 (the index of G.m_playerHpMult and
/// G.m_nightSpawnFrequency), then Start begins the game; Back returns to Home.
/// </summary>
public class SScreenChooseDifficulty : SSingletonScreen<SScreenChooseDifficulty>
{
    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiButton m_btEasy;
    public CGuiButton m_btNormal;
    public CGuiButton m_btHard;
    public CGuiText m_txtDesc;
    public CGuiButton m_btStart;
    public CGuiButton m_btBack;

    CGuiButton[] m_btDifficulties;
    int m_difficulty = 1;

    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnInit()
    {
        // Array order gives the index: Easy 0, Normal 1, Hard 2.
        m_btDifficulties = new CGuiButton[] { m_btEasy, m_btNormal, m_btHard };
    }

    protected override void OnActivate()
    {
        // Each time the screen opens, the choice resets to Normal rather than keeping the last
        // pick.
        m_difficulty = 1;
        Refresh();
    }

    protected override void OnUpdate()
    {
        for (int i = 0; i < m_btDifficulties.Length; i++)
        {
            if (m_btDifficulties[i].IsClicked())
            {
                // If several buttons report a click in the same frame, the last one in array order
                // wins.
                m_difficulty = i;
                Refresh();
            }
        }

        if (m_btBack.IsClicked() || SInputs.IsEscapePressedInScreen(this))
        {
            Deactivate();
        }
        if (m_btStart.IsClicked())
        {
            // Both this screen and Home are deactivated before StartNewGame is called.
            Deactivate();
            SScreenHome.Inst.Deactivate();
            SGame.Inst.StartNewGame(m_difficulty);
        }
    }

    void Refresh()
    {
        for (int i = 0; i < m_btDifficulties.Length; i++)
            m_btDifficulties[i].m_isHighligted = i == m_difficulty;
        // Normal, for example, looks up the text id DIFFICULTY_1_DESC.
        m_txtDesc.SetText(SLoc.GetText("DIFFICULTY_" + m_difficulty + "_DESC"));
    }
}
