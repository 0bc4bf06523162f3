/*
 * Builds the grid's view data from the column support, the browsing support and a map from column
 * name to cell description factory, which gives the Name column and the three value columns custom
 * cells.
 */
using System.Collections.Generic;

using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Provides custom implementation for <see cref="IViewData"/> of the monitoring.
  /// </summary>
  internal class CustomViewDataSupport : AbstractCustomViewDataSupport
  {
    private IDictionary<string, ICellDescriptionFactory> m_ColumnSpecificFactories;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomViewDataSupport"/> class.
    /// </summary>
    public CustomViewDataSupport()
    {
      // Keys are the ColumnSupport column names. Each value column gets its own
      // ValueColumnCellDescriptionFactory instance, and Icon and Type have no entry here.
      m_ColumnSpecificFactories = new Dictionary<string, ICellDescriptionFactory>
      {
        {ColumnSupport.ColumnNames.Name, new NameColumnCellDescriptionFactory()},
        {ColumnSupport.ColumnNames.Value, new ValueColumnCellDescriptionFactory()},
        {ColumnSupport.ColumnNames.ValueIn, new ValueColumnCellDescriptionFactory()},
        {ColumnSupport.ColumnNames.ValueOut, new ValueColumnCellDescriptionFactory()},
      };
    }

    protected override IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
    {
      return StandardViewDataFactory.Create(columnSupport, browsingSupport, m_ColumnSpecificFactories);
    }
  }
}
