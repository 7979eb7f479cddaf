/*
 * Modal message popup with either a single Ok button or Yes and No buttons, plus an optional text
 * field. Show stores the callback, sets texts and visibility, and activates. OnUpdate turns clicks
 * and keys into one answer, and Answered closes the popup, keeps the answer and runs the callback
 * only on yes. The answer and typed text stay readable through GetAnswer and GetInput after
 * closing.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public class SScreenPopup : SSingletonScreen<SScreenPopup>
{
    public delegate void Callback();

    /////////////////////////////////////////////////////////////////////////////////////

    public bool GetAnswer()
    {
        return m_answer;
    }

    public string GetInput()
    {
        return m_inputText.m_text;
    }

    public void Show(Callback callback, string messageId, string yesId = "COMMON_YES", string noId = null, bool input=false, string messageArg = null)
    {
        m_callback = callback;
        m_textPopin.SetText(SLoc.GetText(messageId, false, messageArg));
        // The message moves up to 100 to make room for the input field.
        m_textPopin.m_y = input ? 100 : 50;
        m_inputText.m_text = string.Empty;

        // Buttons.
        m_btPopinYes.SetText(SLoc.GetText(yesId), true);
        m_btPopinOk.SetText(SLoc.GetText(yesId), true);
        if (noId!=null)
        {
            m_btPopinNo.SetText(SLoc.GetText(noId), true);
        }
        // Without a no key only Ok is shown; with one, Yes and No replace it. Both yes-type
        // buttons carry the same label.
        m_btPopinYes.SetVisible(noId != null);
        m_btPopinOk.SetVisible(noId == null);
        m_btPopinNo.SetVisible(noId != null);

        // Input.
        m_inputText.SetVisible(input);
        
        Activate();
    }

    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnUpdate()
    {
        // Enter confirms as Yes would: not while the name field is visible and empty.
        if (m_btPopinYes.IsClicked() || m_btPopinOk.IsClicked() || SInputs.enter.IsKeyDown() && !(m_inputText.IsVisible() && m_inputText.m_text == string.Empty))
        {
            Answered(true);
        }
        else if (m_btPopinNo.IsClicked() || SInputs.IsEscapePressedInScreen(this))
        {
            Answered(false);
        }

        // Input must be filled. Enter answers once, above or here.
        else if (m_inputText.IsVisible() && m_inputText.IsInputEnter())
        {
            Answered(true);
        }
        // Only the Yes button is locked on an empty field; Ok is not.
        m_btPopinYes.SetLocked(m_inputText.IsVisible() && m_inputText.m_text == string.Empty);
    }

    void Answered(bool ok)
    {
        Deactivate();

        // The popup is already inactive when the callback runs, so a callback may call Show again.
        m_answer = ok;
        if (ok && m_callback != null)
        {
            m_callback();
        }
    }

    bool m_answer;
    Callback m_callback;

    /////////////////////////////////////////////////////////////////////////////////////

    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiText m_textPopin;
    public CGuiButton m_btPopinOk;
    public CGuiButton m_btPopinYes;
    public CGuiButton m_btPopinNo;
    public CGuiInput m_inputText;
}
