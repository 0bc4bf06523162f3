// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid interface IGridColumnHeader, a column header
// of a grid, which can be shown or hidden.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridColumnHeader
    {
        bool ColumnHeaderVisible { get; set; }
    }
}
