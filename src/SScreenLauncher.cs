/*
 * A startup screen for display settings, shown before the home screen. At init it logs the
 * supported resolutions and fills unset stored resolution options from the current display.
 * Activation lists the resolutions in a dropdown in reverse order, and picks are written to
 * SDataOptions. Play deactivates this screen, applies the display parameters through
 * SScreenOptions, and then activates the home screen.
 */
using UnityEngine;


public class SScreenLauncher : SSingletonScreen<SScreenLauncher>
{
    public CGuiBitmap m_bmpBack;
    public CGuiBitmap m_bmpLogo;

    public CGuiButton m_btPlay;

    public CGuiText m_txtResolution;
    public CGuiDropDownList m_btResolution;
    public CGuiText m_txtFullscreen;
    public CGuiButton m_btFullscreen;

    public SScreenLauncher() { }

    protected override void OnInit()
    {
        string str = "- Supported screen resolutions:";
        str += "Screen.currentResolution: " + Screen.currentResolution.width + ":" + Screen.currentResolution.height + "\n";
        str += "Screen.width:height: " + Screen.width + ":" + Screen.height + "\n";
        str += "SDataOptions.ResX:Y: " + SDataOptions.ResX.Value + ":" + SDataOptions.ResY.Value + "\n";
        for (int i = 0; i < Screen.resolutions.Length; i++)
            str += "- Supported res " + i + " : " + Screen.resolutions[i].width + ":" + Screen.resolutions[i].height + "\n";
        Debug.Log(str);

        // A negative stored value means unset, so the current display resolution is used.
        if (SDataOptions.ResX.Value < 0 || SDataOptions.ResY.Value < 0)
        {
            SDataOptions.ResX.Value = Screen.currentResolution.width;
            SDataOptions.ResY.Value = Screen.currentResolution.height;
        }
    }

    protected override void OnActivate()
    {
        m_btResolution.m_texts.Clear();
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // The list is filled in reverse, so entry 0 is the last element of Screen.resolutions.
            Resolution r = Screen.resolutions[Screen.resolutions.Length - i - 1];
            m_btResolution.m_texts.Add(r.width + "x" + r.height);
        }

        Refresh();
    }

    protected override void OnUpdate()
    {
        if (m_btPlay.IsClicked())
        {
            Deactivate();
            SScreenOptions.Inst.SetDisplayParams();
            SScreenHome.Inst.Activate();
        }

        if (m_btFullscreen.IsClicked())
        {
            SDataOptions.Fullscreen.Value = !SDataOptions.Fullscreen.Value;
            Refresh();
        }

        if (m_btResolution.IsClicked())
        {
            // Maps back from the reversed list: with 5 resolutions, selection 0 is index 4.
            int i = Screen.resolutions.Length - 1 - m_btResolution.m_selection;

            SDataOptions.ResX.Value = Screen.resolutions[i].width;
            SDataOptions.ResY.Value = Screen.resolutions[i].height;
            Refresh();
        }
    }

    private void Refresh()
    {
        m_btResolution.m_text = SDataOptions.ResX.Value + "x" + SDataOptions.ResY.Value;
        m_btFullscreen.SetText(SLoc.GetText(SDataOptions.Fullscreen.Value ? "COMMON_YES" : "COMMON_NO"), true);
    }
}
