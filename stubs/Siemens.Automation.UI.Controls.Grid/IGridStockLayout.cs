// Stand-in for the host framework: a grid (or part of one) whose view mode and stock layout can be set.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridStockLayout
    {
        ViewMode GridViewMode { get; set; }

        StockLayout StockLayout { get; set; }
    }
}
