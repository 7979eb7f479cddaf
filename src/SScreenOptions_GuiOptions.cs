/*
 * Defines the option rows of the options screen. The base row creates a title text at its title x
 * and row y during OnInit, and each subclass adds its own control at the control x. OnUpdate polls
 * that control; boolean and float rows write straight into the SDataOptions value they were given,
 * and every row reports back to the screen's OnControlChanged. OnInit must run before OnRefresh or
 * OnUpdate, since the controls are created there.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public partial class SScreenOptions
{
    public class GuiOption
    {
        public GuiOption(int y, string txtId, string tooltipId, int txtX, int controlX, bool isDisplayOption)
        {
            m_y = y;
            m_txtId = txtId;
            m_tooltipId = tooltipId;
            m_txtX = txtX;
            m_controlX = controlX;
            m_isDisplayOption = isDisplayOption;
        }

        /// <summary>
        /// Rows hold no screen reference; every row reaches the options screen through its
        /// singleton.
        /// </summary>
        protected SScreenOptions Scr
        {
            get { return SScreenOptions.Inst; }
        }

        public virtual void OnRefresh()
        {
            // Rows without a title key, such as the volume sliders, get no title text, so m_txt
            // stays null.
            if (m_txtId != null)
                m_txt.SetText(SLoc.GetText(m_txtId));
        }

        internal virtual void OnInit()
        {
            //////////////////////////////////////////////////////////////////////////////
            // Init some controls common layout.
            //////////////////////////////////////////////////////////////////////////////
            
            if (m_txtId != null)
            {
                // Title.
                m_txt = new CGuiText(Scr, Scr.m_guiRoot, EAnchor.Center, m_txtX, m_y, EAnchor.MiddleLeft,
                    SLoc.GetText(m_txtId), 40, GColors.Enum.Blue);
            }
        }

        internal virtual void OnUpdate()
        {
        }

        protected void OnControlChanged()
        {
            // Hands this row to the screen, which compares it against its own fields to decide
            // what to update.
            Scr.OnControlChanged(this);
        }

        public CGuiText m_txt;

        public int m_y;
        public string m_txtId;
        public string m_tooltipId;
        public int m_txtX;
        public int m_controlX;
        public bool m_isDisplayOption;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public class GuiOptionBoolean: GuiOption
    {
        /// <summary>
        /// Width defaults to 240 and isOnOff to false, which gives a yes/no button.
        /// </summary>
        public GuiOptionBoolean(int y, string txtId, string tooltipId, int txtX, int controlX, bool isDisplayOption, SDataOptions.OptionBool option, int width=240, bool isOnOff=false) :
            base(y, txtId, tooltipId, txtX, controlX, isDisplayOption)
        {
            m_option = option;
            m_width = width;
            m_isOnOff = isOnOff;
        }

        public override void OnRefresh()
        {
            base.OnRefresh();
            // On/off rows show COMMON_ON or COMMON_OFF, and other rows show COMMON_YES or
            // COMMON_NO, for the current stored value.
            m_bt.SetText(SLoc.GetText(m_isOnOff ? (m_option.Value ? "COMMON_ON" : "COMMON_OFF") : (m_option.Value ? "COMMON_YES" : "COMMON_NO")), true);
        }

        internal override void OnInit()
        {
            base.OnInit();

            // Enter push button.
            m_bt = new CGuiButton(Scr, Scr.m_guiRoot, EAnchor.Center, m_controlX, m_y, EAnchor.MiddleLeft)
            {
                m_height = 60, m_width = m_width, m_textSize = 40
            };
        }

        internal override void OnUpdate()
        {
            base.OnUpdate();

            if (m_bt.IsClicked())
            {
                // The flip is stored at once, before Ok is pressed.
                m_option.Value = !m_option.Value;
                OnControlChanged();
            }

            if (m_tooltipId != null && m_bt.IsOver())
            {
                // The tooltip is requested every frame the pointer is over the button; the tooltip
                // screen hides it on a frame with no request.
                SScreenTooltip.Inst.ShowTooltip(m_bt.GetRect(), SLoc.GetText(m_txtId), SLoc.GetText(m_tooltipId));
            }
        }

        public CGuiButton m_bt;

        SDataOptions.OptionBool m_option;

        bool m_isOnOff;
        int m_width;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public class GuiOptionFloat : GuiOption
    {
        public GuiOptionFloat(int y, string txtId, string tooltipId, int txtX, int controlX, bool isDisplayOption, SDataOptions.OptionFloat option):
            base(y, txtId, tooltipId, txtX, controlX, isDisplayOption)
        {
            m_option = option;
        }

        public override void OnRefresh()
        {
            base.OnRefresh();
            m_slider.SetValue(m_option.Value);
        }

        internal override void OnInit()
        {
            base.OnInit();

            // The slider has no title of its own; it sits on the row of the toggle that carries
            // the title.
            m_slider = new CGuiSlider(Scr, Scr.m_guiRoot, EAnchor.Center, m_controlX, m_y, EAnchor.MiddleLeft)
            {
                m_width = 350,
                m_height = 80
            };
        }

        internal override void OnUpdate()
        {
            base.OnUpdate();

            if (m_slider.IsPressed())
            {
                // Written every frame while the slider is held, so music volume follows the drag.
                m_option.Value = m_slider.GetValue();
                OnControlChanged();
            }
        }

        public CGuiSlider m_slider;

        SDataOptions.OptionFloat m_option;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public class GuiOptionDropDown : GuiOption
    {
        public GuiOptionDropDown(int y, string txtId, string tooltipId, int txtX, int controlX, bool isDisplayOption, int width) :
            base(y, txtId, tooltipId, txtX, controlX, isDisplayOption)
        {
            m_width = width;
        }

        public override void OnRefresh()
        {
            // The dropdown's text is set by the screen, not from a stored value.
            base.OnRefresh();
        }

        internal override void OnInit()
        {
            base.OnInit();

            // List Push button.
            m_dropDown = new CGuiDropDownList(Scr, Scr.m_guiRoot, EAnchor.Center, m_controlX, m_y, EAnchor.MiddleLeft)
            {
                m_width = m_width, m_height = 60, m_textListSize = 30
            };
        }

        internal override void OnUpdate()
        {
            base.OnUpdate();
            
            // The row only reports the click; the screen reads m_dropDown.m_selection itself.
            if (m_dropDown.IsClicked())
            {
                OnControlChanged();
            }

            if (m_tooltipId != null && m_dropDown.IsOver())
            {
                SScreenTooltip.Inst.ShowTooltip(m_dropDown.GetRect(), SLoc.GetText(m_txtId), SLoc.GetText(m_tooltipId));
            }
        }

        public CGuiDropDownList m_dropDown;
        public int m_width;
    }
}
