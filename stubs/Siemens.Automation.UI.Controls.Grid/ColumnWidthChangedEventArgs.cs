// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ColumnWidthChangedEventArgs.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnWidthChangedEventArgs : System.EventArgs
    {
        public ColumnWidthChangedEventArgs(Column column)
        {
            Column = column;
            Width = column?.Width ?? 0;
        }

        public Column Column { get; }

        /// <summary>The column's width after the change.</summary>
        public int Width { get; }
    }
}
