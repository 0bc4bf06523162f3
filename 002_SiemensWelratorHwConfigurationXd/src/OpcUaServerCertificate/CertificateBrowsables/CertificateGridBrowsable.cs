using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// A certificate as a row of the certificate grids.
    /// </summary>
    internal class CertificateGridBrowsable : CertificateBaseBrowsables
    {
        internal CertificateGridBrowsable(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        /// <summary>The working context of the view that shows the grid.</summary>
        internal IWorkingContext WorkingContext { get; }

        /// <summary>
        /// The rows added before the grid is (re)built from this parent; the grid shows them as its
        /// children, so they are the child rows.
        /// </summary>
        internal BrowsableCollection IntermediateChildBrowsables => ChildBrowsables;
    }
}
