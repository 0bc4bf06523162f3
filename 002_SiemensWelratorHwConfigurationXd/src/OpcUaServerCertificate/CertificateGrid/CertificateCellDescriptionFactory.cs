/*
 * Supplies grid cells for certificate rows. Each instance is bound to one column name and answers
 * for that column on every row except the empty placeholder row. CreateCellDescription checks
 * IsResponsible again, then wraps an ObjectAttribute whose property adapter comes from the row's
 * ServerCertificateBrowsable indexer, looked up by the same column name.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    internal class CertificateCellDescriptionFactory : ICellDescriptionFactory
    {
        private readonly string m_ColumnIdentifier;

        public CertificateCellDescriptionFactory(string columnIdentifier)
        {
            // An empty name is rejected as well as null, both with ArgumentNullException, because
            // the name is the key for both the column match and the row indexer.
            if (String.IsNullOrEmpty(columnIdentifier)) {
                throw new ArgumentNullException("columnIdentifier");
            }
            m_ColumnIdentifier = columnIdentifier;
        }

        #region ICellDescriptionFactory Implementation
        public bool IsResponsible(IViewData viewData, string columnIdentifier, IBrowsable rowIdentifier)
        {
            if (rowIdentifier is IEmptyRowIdentifier) {
                return false;
            }
            return m_ColumnIdentifier == columnIdentifier;
        }

        public CellDescription CreateCellDescription(IViewData viewData, string columnIdentifier, IBrowsable rowIdentifier)
        {
            if (!IsResponsible(viewData, columnIdentifier, rowIdentifier)) {
                throw new InvalidOperationException("Please check IsResponsible before calling CreateCellDescription."); ;
            }

            return new CellDescription(CreateObjectAttribute(rowIdentifier));
        }

        private ObjectAttribute CreateObjectAttribute(IBrowsable rowIdentifier)
        {
            // A row that is not a ServerCertificateBrowsable makes this cast throw
            // InvalidCastException. A null row passes IsResponsible and reaches this point, so it
            // yields a null attribute.
            var serverCert = (ServerCertificateBrowsable)rowIdentifier;
            if (serverCert != null) {
                return new ObjectAttribute(rowIdentifier, m_ColumnIdentifier) { PropertyAdapter = serverCert[m_ColumnIdentifier] };
            }

            return null;
        }
        #endregion
    }
}
