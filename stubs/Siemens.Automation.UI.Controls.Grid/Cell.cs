// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Cell.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Cell
    {
        public Column AssociatedColumn { get; set; }
        public Row AssociatedRow { get; set; }
        public CellDescription CellData { get; set; }
    }
}
