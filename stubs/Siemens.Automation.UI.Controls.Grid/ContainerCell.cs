// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ContainerCell: a cell made of cells (a row holds
// its cells in column order).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ContainerCell : Cell
    {
        public System.Collections.Generic.List<Cell> ContainedCells { get; } = new System.Collections.Generic.List<Cell>();
    }
}
