// Stand-in for the host framework: makes the view data of a browsable grid, a column for each column the column
// support gives (its cells the rows' members of the column's name). The stand-in grid draws cells alike, so the cell
// description factories of the columns are not asked.
using System.Collections.Generic;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData
{
    public static class StandardViewDataFactory
    {
        public static IViewData Create(IColumnSupport columnSupport, IBrowsingSupport browsingSupport, IDictionary<string, ICellDescriptionFactory> cellDescriptionFactories)
        {
            var viewData = new Siemens.Automation.UI.Controls.Grid.ViewData();
            foreach (BrowsableGridColumnInfo column in columnSupport?.ColumnInfos ?? new List<BrowsableGridColumnInfo>())
            {
                viewData.AddColumn(column.ColumnName, column.ColumnName, null);
            }
            return viewData;
        }
    }
}
