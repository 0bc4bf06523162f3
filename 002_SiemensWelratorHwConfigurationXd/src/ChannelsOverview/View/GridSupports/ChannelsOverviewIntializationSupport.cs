/*
 * Sets the fixed look and behaviour of the channels grid in one pass. The grid becomes a tabular
 * list with a visible row header, separators and border. Columns can be resized but not reordered,
 * the headers sort, and autofill and cell-group selection are enabled. A null grid is ignored.
 */
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    internal class ChannelsOverviewIntializationSupport : IInitializationSupport
    {
        public void SetLayout(Grid grid)
        {
            if (grid == null)
            {
                return;
            }

            // The view mode is set on both the grid and its body layout so that the two agree.
            grid.GridViewMode = ViewMode.TabularList;
            ((IGridStockLayout)grid.Body).GridViewMode = ViewMode.TabularList;
            grid.RowHeader.RowHeaderVisible = true;
            ((IGrid)grid.ColumnHeader).GridLayout.HorizontalSeparatorsVisible = true;
            ((IGrid)grid.ColumnHeader).GridLayout.VerticalSeparatorsVisible = true;
            grid.Body.GridLayout.HorizontalSeparatorsVisible = true;
            grid.Body.GridLayout.VerticalSeparatorsVisible = true;
            grid.GridLayout.GridBorder = true;
            grid.ColumnHeader.AllowColumnResize = true;
            grid.ColumnHeader.AllowColumnReorder = false;
            grid.ColumnHeader.Sorting = true;
            ((IGrid)grid.RowHeader).GridLayout.WholeHorizontalRoom = false;
            grid.AllowAutoFillout = true;
            // The selection mode is set both on the grid and on the body's selection manager.
            grid.SelectionMode = SelectionMode.CellGroup;
            grid.Body.SelectionManager.SelectionMode = SelectionMode.CellGroup;
        }
    }
}
