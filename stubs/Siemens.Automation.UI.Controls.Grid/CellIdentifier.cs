// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellIdentifier: a cell by its
// column and row identifiers.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellIdentifier
    {
        public CellIdentifier(string columnIdentifier, object rowIdentifier)
        {
            ColumnIdentifier = columnIdentifier;
            RowIdentifier = rowIdentifier;
        }

        public string ColumnIdentifier { get; }
        public object RowIdentifier { get; }
    }
}
