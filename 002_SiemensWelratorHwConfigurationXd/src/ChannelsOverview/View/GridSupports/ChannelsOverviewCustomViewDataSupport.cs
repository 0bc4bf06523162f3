/*
 * Builds the grid's view data so that every column renders its cells through a channels overview
 * cell description factory. Putting the view data together is then left to the standard view data
 * factory.
 */
using System.Collections.Generic;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    internal class ChannelsOverviewCustomViewDataSupport : AbstractCustomViewDataSupport
    {
        /// <summary>
        /// Create the view data
        /// </summary>
        /// <param name="columnSupport">the column support</param>
        /// <param name="browsingSupport">the browsing support</param>
        /// <returns>the view data</returns>
        protected override IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
        {
            IDictionary<string, ICellDescriptionFactory> cellDescriptionFactories = new Dictionary<string, ICellDescriptionFactory>();

            // Without column support there are no columns to map, so no view data is created.
            if (columnSupport == null)
            {
                return null;
            }

            // create all cell description factories per table column
            foreach (BrowsableGridColumnInfo osTreeColumn in columnSupport.ColumnInfos)
            {
                // Adds one factory per column, keyed by column name. Two columns with the same
                // name would make Dictionary.Add throw. For example, columns A and B yield two
                // entries, A and B.
                ICellDescriptionFactory cellDescriptionFactory = new ChannelsOverviewCellDescriptionFactory(osTreeColumn.ColumnName);
                cellDescriptionFactories.Add(osTreeColumn.ColumnName, cellDescriptionFactory);
            }

            return StandardViewDataFactory.Create(columnSupport, browsingSupport, cellDescriptionFactories);
        }
    }
}
