/*
 * Sets the grid to a tree view and turns off row header resizing, row reordering, column
 * reordering and column hiding, which keeps the column set of ColumnSupport fixed.
 */
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Provides initialization support.
  /// </summary>
  internal class InitializationSupport : IInitializationSupport
  {
    #region IInitializationSupport Members

    public void SetLayout(Grid grid)
    {
      grid.Body.GridViewMode = ViewMode.Tree;
      grid.RowHeader.AllowRowHeaderResize = false;
      grid.RowHeader.AllowRowReorder = false;
      grid.ColumnHeader.AllowColumnReorder = false;
      grid.ColumnHeader.AllowColumnHide = false;
    }

    #endregion
  }
}
