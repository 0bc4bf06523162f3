// Stands in for the host framework's Siemens.Automation.UI.Controls class ToolTipInfo, as the PLC languages name it: the
// tooltip of a control, its standard text with a description below it, and the formatted help tip cascaded from it.
// Before it shows, its handlers may set the text anew (ToolTipInfoRequest).
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FormattedText.Model;

namespace Siemens.Automation.UI.Controls
{
    public class ToolTipInfo : IToolTipNotifications<ToolTipInfoEventArgs>
    {
        readonly string m_Description;
        ToolTip m_ToolTip;

        public ToolTipInfo()
        {
        }

        /// <summary>A tooltip of the standard text (its title).</summary>
        public ToolTipInfo(string toolTipStandardText)
        {
            ToolTipStandardText = new MultiLanguageString(toolTipStandardText);
        }

        public ToolTipInfo(MultiLanguageString toolTipStandardText, string description)
        {
            ToolTipStandardText = toolTipStandardText;
            m_Description = description;
        }

        public ToolTipInfo(MultiLanguageString toolTipStandardText, TipInfo cascadedTipInfo)
        {
            ToolTipStandardText = toolTipStandardText;
            CascadedTipInfo = cascadedTipInfo;
        }

        /// <summary>A tooltip of the standard text, the cascaded tip and the width.</summary>
        public ToolTipInfo(MultiLanguageString toolTipStandardText, TipInfo cascadedTipInfo, int toolTipWidth)
            : this(toolTipStandardText, cascadedTipInfo)
        {
            ToolTipWidth = toolTipWidth;
        }

        public MultiLanguageString ToolTipStandardText { get; set; }

        public TipInfo CascadedTipInfo { get; set; }

        /// <summary>Where the tooltip shows relative to the cursor.</summary>
        public ToolTipCursorRelativePosition ToolTipDrawPosition { get; set; }

        /// <summary>The tooltip's width (0: as wide as its text).</summary>
        public int ToolTipWidth { get; set; }

        /// <summary>The online-help link the tooltip's "more" link leads to.</summary>
        public string HelpID { get; set; }

        public event EventHandler<ToolTipInfoEventArgs> ToolTipInfoRequest;

        public event EventHandler<LinkClickedEventArgs> LinkClicked;

        /// <summary>Shows the tooltip over the control, asking the handlers for its text each time it shows; no control (null): shown nowhere.</summary>
        public void AutoConnect(Control control)
        {
            if (control == null)
            {
                return;
            }
            SetToolTip(control);
            m_ToolTip.Popup += (sender, e) =>
            {
                var request = new ToolTipInfoEventArgs { ToolTipText = ToolTipStandardText, FixedFormattedTipInfo = CascadedTipInfo };
                ToolTipInfoRequest?.Invoke(this, request);
                if (request.ToolTipText != Text(ToolTipStandardText))
                {
                    ToolTipStandardText = request.ToolTipText;
                    m_ToolTip.SetToolTip(control, ShownText);
                }
                CascadedTipInfo = request.FixedFormattedTipInfo;
            };
        }

        /// <summary>Shows the tooltip's text over the control.</summary>
        public void SetToolTip(Control control)
        {
            if (m_ToolTip == null)
            {
                m_ToolTip = new ToolTip();
            }
            m_ToolTip.SetToolTip(control, ShownText);
        }

        public string AccessibleName { get; set; }

        /// <summary>Whether the tip belongs to a grid cell (shown over the cell rather than at the mouse).</summary>
        public bool IsCellTip { get; set; }

        /// <summary>Where ShowToolTip shows the tip, in the control's coordinates.</summary>
        public System.Drawing.Point ToolTipPoint { get; set; }

        /// <summary>Whether a tip shown by ShowToolTip is up.</summary>
        public bool ToolTipDisplayed { get; private set; }

        /// <summary>Shows the tooltip's text at ToolTipPoint of the control.</summary>
        public void ShowToolTip(Control control)
        {
            if (control == null)
            {
                return;
            }
            if (m_ToolTip == null)
            {
                m_ToolTip = new ToolTip();
            }
            m_ToolTip.Show(ShownText, control, ToolTipPoint);
            ToolTipDisplayed = true;
        }

        public void HideToolTip(Control control)
        {
            if (control != null)
            {
                m_ToolTip?.Hide(control);
            }
            ToolTipDisplayed = false;
        }

        /// <summary>Hides the tip after the delay (in milliseconds).</summary>
        public void HideToolTipWithCustomDelay(Control control, int delay)
        {
            var timer = new Timer { Interval = Math.Max(1, delay) };
            timer.Tick += (sender, e) =>
            {
                timer.Dispose();
                HideToolTip(control);
            };
            timer.Start();
        }

        string ShownText => string.IsNullOrEmpty(m_Description) ? Text(ToolTipStandardText) : Text(ToolTipStandardText) + Environment.NewLine + m_Description;

        static string Text(MultiLanguageString text) => text?.ToString() ?? string.Empty;

        /// <summary>Whether the tooltip shows when the mouse rests on its control.</summary>
        public bool Active
        {
            get { return m_ToolTip == null || m_ToolTip.Active; }
            set
            {
                if (m_ToolTip == null)
                {
                    m_ToolTip = new ToolTip();
                }
                m_ToolTip.Active = value;
            }
        }
    }
}
