// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.EditorEventArgs, as the PLC languages name it:
// an editor of a grid cell was used (e.g. its button clicked), given by the column and the row of the cell.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class EditorEventArgs : System.EventArgs
    {
        public EditorEventArgs(object columnIdentifier, object rowIdentifier)
        {
            ColumnIdentifier = columnIdentifier;
            RowIdentifier = rowIdentifier;
        }

        public object ColumnIdentifier { get; }

        public object RowIdentifier { get; }
    }
}
