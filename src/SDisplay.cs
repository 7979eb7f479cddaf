/// <summary>
/// Display state of a frame: the drawing order counter and the GUI focus (the control a screen
/// asked for, or the one under the mouse), which holds for the next frame.
/// </summary>
public class SDisplay : SSingleton<SDisplay>
{
    public static int m_sortingOrder;

    CGui m_focus;
    CGui m_focusAsked;

    public CGui GetFocus()
    {
        return m_focus;
    }

    public void AskForFocus(CGui gui)
    {
        m_focusAsked = gui;
    }

    protected override void OnUpdate()
    {
        m_focus = m_focusAsked;
        m_focusAsked = null;
        m_sortingOrder = 0;
    }
}
