// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridMouseEventArgs: a mouse event on a grid,
// with the cell (column and row) under the mouse; both null outside the cells.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridMouseEventArgs : MouseEventArgs
    {
        public GridMouseEventArgs(MouseEventArgs e, string columnIdentifier, object rowIdentifier)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            ColumnIdentifier = columnIdentifier;
            RowIdentifier = rowIdentifier;
        }

        public string ColumnIdentifier { get; }
        public object RowIdentifier { get; }
    }
}
