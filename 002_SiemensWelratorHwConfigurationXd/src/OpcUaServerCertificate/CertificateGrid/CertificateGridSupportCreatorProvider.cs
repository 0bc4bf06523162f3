using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    /// <summary>
    /// Creates the supports of the certificate grids: a flat grid of the rows under the certificate
    /// parent, its certificate columns, cells and context menus.
    /// </summary>
    internal class CertificateGridSupportCreatorProvider : StandardSupportCreatorProvider
    {
        private readonly CertificateBaseBrowsables m_CertificateParentBrowsable;

        internal CertificateGridSupportCreatorProvider(IGenericBrowser genericBrowser, CertificateBaseBrowsables certificateParentBrowsable, IWorkingContext workingContext)
            : base(genericBrowser, certificateParentBrowsable, ViewDataStructure.Tabular)
        {
            m_CertificateParentBrowsable = certificateParentBrowsable;
            WorkingContext = workingContext;
        }

        /// <summary>The working context of the view that shows the grid.</summary>
        internal IWorkingContext WorkingContext { get; }

        /// <summary>The selection of the grid, set once the grid is created; the context menus act on it.</summary>
        internal ILocalSelectionProvider SelectionProvider { get; set; }

        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            var browsableProvider = new StandardBrowsableProvider(GenericBrowser, BrowsableCollectionBehavior.None);
            return new StandardBrowsingSupport(m_CertificateParentBrowsable, browsableProvider, ViewDataStructure.Tabular);
        }

        protected override IColumnSupport OnCreateColumnSupport()
        {
            return new CertificateColumnSupport(m_CertificateParentBrowsable, GenericBrowser);
        }

        protected override IContextMenuSupport OnCreateContextMenuSupport()
        {
            return new CertificateContextMenuSupport(this);
        }

        protected override ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            return new CertificateCustomViewDataSupport();
        }
    }
}
