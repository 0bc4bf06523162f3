/*
 * Creates the grid's view data by registering one CertificateCellDescriptionFactory per column,
 * keyed by column name. That map goes with the column and browsing support to the standard
 * factory, so the cells of every listed column are filled from the certificate row's indexer.
 */
using System.Collections.Generic;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    internal class CertificateCustomViewDataSupport : AbstractCustomViewDataSupport
    {
        #region IViewDataSupport Members

        protected override IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
        {
            IDictionary<string, ICellDescriptionFactory> customVirtualPartSupport = new Dictionary<string, ICellDescriptionFactory>();
            foreach (BrowsableGridColumnInfo browsableGridColumnInfo in columnSupport.ColumnInfos) {
                ICellDescriptionFactory cellDescriptionFactory = new CertificateCellDescriptionFactory(browsableGridColumnInfo.ColumnName);
                // Two columns with the same name make Add throw ArgumentException. An empty column
                // name makes the factory constructor throw before that.
                customVirtualPartSupport.Add(browsableGridColumnInfo.ColumnName, cellDescriptionFactory);
            }

            return StandardViewDataFactory.Create(columnSupport, browsingSupport, customVirtualPartSupport);
        }
        #endregion
    }
}
