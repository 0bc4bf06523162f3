// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs: asks for
// the tool tip of a grid cell; the handler fills in the text, the help id or a fixed formatted tip. It is a
// tooltip request like any other (handlers taking ToolTipInfoEventArgs are attached to the grid's event).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridToolTipInfoEventArgs : ToolTipInfoEventArgs
    {
        public GridToolTipInfoEventArgs(CellIdentifier cell, string originalToolTipText)
        {
            Cell = cell;
            OriginalToolTipText = originalToolTipText;
            ToolTipText = originalToolTipText;
        }

        public CellIdentifier Cell { get; }
        public string LinkText { get; set; }

        /// <summary>The plain text of the tip (beside the formatted ToolTipText).</summary>
        public string ToolTipInformation { get; set; }
    }
}
