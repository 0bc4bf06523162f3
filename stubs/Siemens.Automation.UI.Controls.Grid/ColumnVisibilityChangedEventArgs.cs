// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid class ColumnVisibilityChangedEventArgs, the
// arguments of a grid column's visibility change: the column and whether it is now shown.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnVisibilityChangedEventArgs : System.EventArgs
    {
        public ColumnVisibilityChangedEventArgs(Column column, bool visibility)
        {
            Column = column;
            Visibility = visibility;
        }

        public Column Column { get; }

        public bool Visibility { get; }
    }
}
