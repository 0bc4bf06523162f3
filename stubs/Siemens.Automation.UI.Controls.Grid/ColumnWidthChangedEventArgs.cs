// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ColumnWidthChangedEventArgs.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnWidthChangedEventArgs : System.EventArgs
    {
        public ColumnWidthChangedEventArgs(Column column)
        {
            Column = column;
        }

        public Column Column { get; }
    }
}
