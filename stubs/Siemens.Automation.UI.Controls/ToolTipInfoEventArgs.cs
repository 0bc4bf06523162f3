// Stands in for the host framework's Siemens.Automation.UI.Controls.ToolTipInfoEventArgs: the request for the text (and
// the formatted tip) a tooltip shows, filled in by its handler.
namespace Siemens.Automation.UI.Controls
{
    public class ToolTipInfoEventArgs : System.EventArgs
    {
        public ToolTipInfoEventArgs()
        {
        }

        public ToolTipInfoEventArgs(ToolTipReason reason)
        {
            Reason = reason;
        }

        /// <summary>A request with the text the tooltip shows unless a handler changes it, and its help link.</summary>
        public ToolTipInfoEventArgs(ToolTipReason reason, string toolTipText, string helpId)
            : this(reason)
        {
            ToolTipText = toolTipText;
            OriginalToolTipText = toolTipText;
            HelpID = helpId;
        }

        /// <summary>Why the tooltip is asked for.</summary>
        public ToolTipReason Reason { get; set; }

        /// <summary>Set by a handler: the tooltip is not shown.</summary>
        public bool Cancel { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>The tooltip's text before the handlers changed it.</summary>
        public string OriginalToolTipText { get; set; }

        /// <summary>The online-help link the tooltip's "more" link leads to.</summary>
        public string HelpID { get; set; }

        public Siemens.Automation.Basics.FormattedText.Model.TipInfo FixedFormattedTipInfo { get; set; }
    }
}
