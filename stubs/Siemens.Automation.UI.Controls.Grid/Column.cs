// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Column: a column of a grid, the
// cell whose painter and editor its cells use.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Column : Cell
    {
        private int m_Width = 100;

        public string Identifier { get; set; }

        public ColumnSortOrder SortOrder { get; set; } = ColumnSortOrder.None;
        public bool AutoSize { get; set; }
        public bool IconicColumn { get; set; }
        public bool ReadOnly { get; set; }

        /// <summary>Whether a click on the column's header sorts by it.</summary>
        public bool Sorting { get; set; } = true;

        /// <summary>Whether the user may hide or show the column.</summary>
        public bool CanChangeVisiblity { get; set; } = true;

        /// <summary>Whether the user may resize (and so move) the column.</summary>
        public bool AllowResize { get; set; } = true;

        /// <summary>Whether the column stays in place (the grid scrolls the other columns past it).</summary>
        public bool Lock { get; set; }

        /// <summary>Whether a cell of the column can be dragged at once (without selecting it first).</summary>
        public bool AllowImmediateDragDrop { get; set; } = true;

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

        /// <summary>The group (several columns under one header) the column belongs to; null for none.</summary>
        public string ColumnGroupIdentifier { get; set; }

        /// <summary>The cells of the column the grid made so far.</summary>
        public System.Collections.Generic.List<Cell> ContainedCells { get; } = new System.Collections.Generic.List<Cell>();

        private bool m_Visible = true;

        /// <summary>Whether the column shows; a change raises <see cref="VisibilityChangedEvent"/>.</summary>
        public bool Visible
        {
            get => m_Visible;
            set
            {
                if (m_Visible == value)
                    return;
                m_Visible = value;
                VisibilityChangedEvent?.Invoke(this, new ColumnVisibilityChangedEventArgs(this, value));
            }
        }

        public event System.EventHandler<ColumnVisibilityChangedEventArgs> VisibilityChangedEvent;

        /// <summary>Drops the handlers of the column's events.</summary>
        public void Dispose()
        {
            WidthChangedEvent = null;
            VisibilityChangedEvent = null;
        }
    }
}
