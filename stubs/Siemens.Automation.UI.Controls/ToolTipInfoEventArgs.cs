// Stands in for the host framework's Siemens.Automation.UI.Controls.ToolTipInfoEventArgs: the request for the text (and
// the formatted tip) a tooltip shows, filled in by its handler.
namespace Siemens.Automation.UI.Controls
{
    public class ToolTipInfoEventArgs : System.EventArgs
    {
        public string ToolTipText { get; set; }

        public Siemens.Automation.Basics.FormattedText.Model.TipInfo FixedFormattedTipInfo { get; set; }
    }
}
