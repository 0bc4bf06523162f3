/*
 * Creates the view data for the FCommunication grid through StandardViewDataFactory, adding one
 * custom cell description factory for the row header column to what the column and browsing
 * supports provide.
 */
using System.Collections.Generic;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    /// <summary>
    /// Supports the custom view data for FCommunications.
    /// </summary>
    /// <seealso cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.AbstractCustomViewDataSupport"/>
    internal class FCommunicationCustomViewDataSupport : AbstractCustomViewDataSupport
    {
        #region Overrides of AbstractCustomViewDataSupport
        /// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.AbstractCustomViewDataSupport.OnCreate"/>
        protected override IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
        {
            // The dictionary key and the factory's constructor argument are the same
            // "_rowheadercolumn_" string; the key ties the LineNumberCellDescriptionFactory to
            // that column.
            return StandardViewDataFactory.Create(
                columnSupport,
                browsingSupport,
                new Dictionary<string, ICellDescriptionFactory>
                {
                    { "_rowheadercolumn_", new LineNumberCellDescriptionFactory("_rowheadercolumn_") }
                });
        }
        #endregion
    }
}
