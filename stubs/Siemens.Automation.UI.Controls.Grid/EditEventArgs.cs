// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.EditEventArgs: the cell an edit
// ended in.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class EditEventArgs : System.EventArgs
    {
        public EditEventArgs(string columnIdentifier, object rowIdentifiers)
        {
            ColumnIdentifier = columnIdentifier;
            RowIdentifiers = rowIdentifiers;
        }

        public string ColumnIdentifier { get; }
        public object RowIdentifiers { get; }
    }
}
