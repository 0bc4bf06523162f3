/*
 * Builds context menus for the certificate grid under a fixed view id that is passed to the base
 * class. Row header and body menus are created without the default menu items, from whatever the
 * shared grid support provider reports as selected at that moment. The header menu is left to the
 * base class.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid { 
    internal class CertificateContextMenuSupport : StandardContextMenuSupport
    {
        /// <summary>
        /// The selection provider is read from this object on every menu request rather than copied
        /// once, so menus follow the provider's current selection. It must not be null, because it
        /// is dereferenced without a check.
        /// </summary>
        private CertificateGridSupportCreatorProvider m_SupportProvider;

        public CertificateContextMenuSupport(CertificateGridSupportCreatorProvider gridSupportProvider) : base("Siemens.Welrator.HwConfiguration.XddBusinessLogic.CertificatesId")
        {
            m_SupportProvider = gridSupportProvider;
        }

        /// <summary>
        /// The grid header, row headers and body are reported as sensitive to context menus.
        /// </summary>
        protected override GridParts OnSensitiveGridParts
        {
            get
            {
                return GridParts.Header | GridParts.RowHeader | GridParts.Body;
            }
        }

        protected override IContextMenu OnCreateRowHeaderContextMenu(IGridRowHeader rowHeader, ContextMenuEventArgs e, IMenuService menuService)
        {
            System.Collections.IList objects = null;

            var localSelectionProvider = m_SupportProvider.SelectionProvider;
            if (localSelectionProvider != null) {
                // If there is no selection provider, or the selection is not an IList, null is
                // passed and the menu is built without objects.
                objects = localSelectionProvider.GetSelectedComponents() as System.Collections.IList;
            }
            return menuService.CreateContextMenuWithoutDefaultAvailableItems(base.ViewId, objects); ;
        }

        protected override IContextMenu OnCreateBodyContextMenu(IGrid body, ContextMenuEventArgs e, IMenuService menuService)
        {
            System.Collections.IList objects = null;

            var localSelectionProvider = m_SupportProvider.SelectionProvider;
            if (localSelectionProvider != null) {
                objects = localSelectionProvider.GetSelectedComponents() as System.Collections.IList;
            }
            return menuService.CreateContextMenuWithoutDefaultAvailableItems(base.ViewId, objects);
        }
    }
}
