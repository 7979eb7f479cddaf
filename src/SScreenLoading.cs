/// <summary>
/// A loading screen whose only logic sets its text, either a raw string or a localized LOADING
/// message built from a percentage and an optional localized text id.
/// </summary>
public class SScreenLoading: SSingletonScreen<SScreenLoading>
{
    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiText m_txtLoading;

    public SScreenLoading() { }

    public void Refresh(string text)
    {
        m_txtLoading.m_str.Set(text);
    }

    public void Refresh(int percent, string textId = null)
    {
        m_txtLoading.m_str.Set(SLoc.GetText("LOADING", false, SResources.GetCachedText("{1}", percent), textId != null ? SLoc.GetText(textId) : string.Empty));
    }
}
