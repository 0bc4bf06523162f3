/*
 * Builds the grid's view data with the standard factory, adding one custom column whose cells show
 * line numbers in the row header.
 */
using System.Collections.Generic;

using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector{

    /// <summary>
    /// Implements an Customized ViewDataSupport.
    /// </summary>
    class ViewDataSupport : AbstractCustomViewDataSupport
    {
        #region AbstractCustomViewDataSupport Members

        /// <see cref="AbstractCustomViewDataSupport.OnCreate"/>
        protected override IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
        {
            ICellDescriptionFactory index = new LineNumberCellDescriptionFactory("_rowheadercolumn_");
            // The dictionary key and the factory's column name must both be "_rowheadercolumn_";
            // changing only one of them breaks the link between the key and its factory.
            IDictionary<string, ICellDescriptionFactory> custom = new Dictionary<string, ICellDescriptionFactory>() { { "_rowheadercolumn_", index } };

            return StandardViewDataFactory.Create(columnSupport, browsingSupport, custom);
        }
        #endregion
    }
}
