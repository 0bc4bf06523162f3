using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    /// <summary>
    /// The view data of the redundant OPC partners grid: one row per item of <see cref="DataSource"/>,
    /// with a column for each of the item's values; <see cref="UpdateView"/> brings the rows in line
    /// with the data source.
    /// </summary>
    internal class GridViewData : ViewData
    {
        /// <summary>The rows the grid shows, in order.</summary>
        internal IList<GridRowItem> DataSource { get; } = new List<GridRowItem>();

        /// <summary>Adds the columns of the row items' values.</summary>
        internal void Initialize()
        {
            AddColumn(nameof(GridRowItem.Remote), nameof(GridRowItem.Remote), null);
            AddColumn(nameof(GridRowItem.Interface), nameof(GridRowItem.Interface), null);
            AddColumn(nameof(GridRowItem.IPAddr), nameof(GridRowItem.IPAddr), null);
        }

        /// <summary>Replaces the rows by the items of the data source.</summary>
        internal void UpdateView()
        {
            DeleteRows(RowIdentOrder.Cast<object>().ToArray());
            object previous = null;
            foreach (GridRowItem item in DataSource)
            {
                InsertRow(previous, true, item);
                previous = item;
            }
        }
    }
}
