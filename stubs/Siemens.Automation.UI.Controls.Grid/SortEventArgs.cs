// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.SortEventArgs: the column whose
// header asked for a sort.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class SortEventArgs : System.EventArgs
    {
        public SortEventArgs(Column sortColumn)
        {
            SortColumn = sortColumn;
        }

        public Column SortColumn { get; }
    }
}
