// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs: asks for
// the tool tip of a grid cell; the handler fills in the text, the help id or a fixed formatted tip.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridToolTipInfoEventArgs : System.EventArgs
    {
        public GridToolTipInfoEventArgs(CellIdentifier cell, string originalToolTipText)
        {
            Cell = cell;
            OriginalToolTipText = originalToolTipText;
            ToolTipText = originalToolTipText;
        }

        public CellIdentifier Cell { get; }
        public string OriginalToolTipText { get; set; }
        public string ToolTipText { get; set; }
        public string HelpID { get; set; }
        public string LinkText { get; set; }
        public object FixedFormattedTipInfo { get; set; }
    }
}
