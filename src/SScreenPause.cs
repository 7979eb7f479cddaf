/*
 * Pause menu. Activating it sets G.m_isPaused, and ClosePause clears the flag as it deactivates,
 * so every path that leaves through ClosePause unpauses the game.
 */
using UnityEngine;
/////////////////////////////////////////////////////////////////////////////////////////

public class SScreenPause : SSingletonScreen<SScreenPause>
{
    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnActivate()
    {
        G.m_isPaused = true;
    }

    protected override void OnUpdate()
    {
        if (m_btBack.IsClicked() || SInputs.IsEscapePressedInScreen(this))
        {
            ClosePause();
        }
        if (m_btSave.IsClicked())
        {
            // When CheckSave fails, the menu closes instead of opening the save list.
            if (SGame.Inst.CheckSave())
            {
                SScreenSave.Inst.Open(true);
            }
            else
            {
                ClosePause();
            }
        }
        if (m_btLoad.IsClicked())
        {
            // Load opens the save screen in load mode without closing the pause menu.
            SScreenSave.Inst.Open(false);
        }
        // The help key works only while this screen's input is not locked.
        if (m_btHelp.IsClicked() || (SInputs.help.IsKeyDown() && !IsInputLocked()))
        {
            SScreenHelp.Inst.Activate();
        }
        if (m_btOptions.IsClicked())
        {
            SScreenOptions.Inst.Activate();
        }
        if (m_btQuit.IsClicked())
        {
            ClosePause();
            SGame.Inst.QuitGame();
            SScreenHome.Inst.Activate();
        }
    }

    void ClosePause()
    {
        G.m_isPaused = false;
        Deactivate();
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiButton m_btBack;
    public CGuiButton m_btSave;
    public CGuiButton m_btLoad;
    public CGuiButton m_btHelp;
    public CGuiButton m_btOptions;
    public CGuiButton m_btQuit;
}
