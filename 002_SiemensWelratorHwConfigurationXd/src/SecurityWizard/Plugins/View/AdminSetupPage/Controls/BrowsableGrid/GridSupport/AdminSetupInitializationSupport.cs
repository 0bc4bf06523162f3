/*
 * Sets the grid's look: a visible row header, horizontal and vertical separators in both column
 * header and body, and a border. It also enables user and automatic column resizing, keeps the row
 * header from taking the whole horizontal room, and sets default view mode.
 */
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.BrowsableGrid.GridSupport
{
    internal class AdminSetupInitializationSupport : IInitializationSupport
    {
        void IInitializationSupport.SetLayout(Grid grid)
        {
            // The column and row headers are cast to IGrid to reach their GridLayout settings.
            grid.RowHeader.RowHeaderVisible = true;
            ((IGrid)grid.ColumnHeader).GridLayout.HorizontalSeparatorsVisible = true;
            ((IGrid)grid.ColumnHeader).GridLayout.VerticalSeparatorsVisible = true;
            grid.Body.GridLayout.HorizontalSeparatorsVisible = true;
            grid.Body.GridLayout.VerticalSeparatorsVisible = true;
            grid.GridLayout.GridBorder = true;
            grid.ColumnHeader.AllowColumnResize = true;
            grid.Body.GridLayout.AllowColumnAutoResize = true;
            ((IGrid)grid.RowHeader).GridLayout.WholeHorizontalRoom = false;
            // The body's view mode is set through IGridStockLayout in addition to the grid's own.
            grid.GridViewMode = ViewMode.Default;
            ((IGridStockLayout)grid.Body).GridViewMode = ViewMode.Default;
        }
    }
}
