// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Column: a column of a grid, the
// cell whose painter and editor its cells use.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Column : Cell
    {
        private int m_Width = 100;

        public object Identifier { get; set; }

        public ColumnSortOrder SortOrder { get; set; } = ColumnSortOrder.None;
        public bool AutoSize { get; set; }
        public bool IconicColumn { get; set; }
        public bool ReadOnly { get; set; }

        public int Width
        {
            get => m_Width;
            set
            {
                if (m_Width == value)
                    return;
                m_Width = value;
                WidthChangedEvent?.Invoke(this, new ColumnWidthChangedEventArgs(this));
            }
        }

        public event System.EventHandler<ColumnWidthChangedEventArgs> WidthChangedEvent;
    }
}
