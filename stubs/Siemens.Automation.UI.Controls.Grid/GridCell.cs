// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridCell: what every cell of a grid has, its
// description (content and restrictions).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridCell
    {
        public CellDescription CellData { get; set; }
    }
}
