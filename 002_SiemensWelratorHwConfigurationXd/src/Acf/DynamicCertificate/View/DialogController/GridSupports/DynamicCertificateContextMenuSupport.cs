/*
 * Gives the certificate grid its right-click menu. Only the grid body reacts and row headers get
 * no menu. The body menu is built by the menu service from ViewId and the identifiers of all
 * selected rows: every selection area is flattened, in order, into one argument list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports
{
    internal class DynamicCertificateContextMenuSupport : AbstractContextMenuSupport
    {
        protected override GridParts OnSensitiveGridParts
        {
            get
            {
                return GridParts.Body;
            }
        }

        protected override IContextMenu CreateRowHeaderContextMenu(IGridRowHeader rowHeader, ContextMenuEventArgs e, Automation.FrameApplication.IMenuService menuService)
        {
            return null;
        }

        protected override string ViewId => "CertificateSupprtedServicesSection";

        protected override IContextMenu CreateBodyContextMenu(IGrid body, ContextMenuEventArgs e, Automation.FrameApplication.IMenuService menuService)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            if (menuService == null)
                throw new ArgumentNullException(nameof(menuService));

            // With no selection manager the list stays empty, and a menu is still requested, with
            // no row arguments.
            var selectionManagerAreaList = body.SelectionManager?.Selection.SelectionAreaList.Cast<object>().ToArray();
            List<object> rowArgumentList = new List<object>();
            if (selectionManagerAreaList != null)
            {
                foreach (var selection in selectionManagerAreaList.Cast<AreaDescription>())
                {
                    // Each area contributes all of its row identifiers. Two areas with rows {a, b}
                    // and {c} give the list a, b, c.
                    rowArgumentList.AddRange((object[])selection.RowIdentifiers);
                }
            }

            // ViewId is the key the menu service gets for this grid's menu.
            return menuService.CreateContextMenu(ViewId, rowArgumentList);
        }
    }
}
