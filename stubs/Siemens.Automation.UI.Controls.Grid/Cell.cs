// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Cell.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Cell : GridCell
    {
        public Column AssociatedColumn { get; set; }
        public Row AssociatedRow { get; set; }
        public CellPainter Painter { get; set; }
        public CellEditor Editor { get; set; }
        public GridCellStyles CellStyle { get; set; }
        /// <summary>How the cell is painted as part of a selection.</summary>
        public CellSelectionPaintings SelectionPainting { get; set; }
    }
}
