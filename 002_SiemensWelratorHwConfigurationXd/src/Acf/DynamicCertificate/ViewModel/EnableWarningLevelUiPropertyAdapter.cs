using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the certificate expiration warning switch; enabled while certificate usage is on.
    /// </summary>
    internal class EnableWarningLevelUiPropertyAdapter : CertificateUsageUiAdapterBase
    {
        internal EnableWarningLevelUiPropertyAdapter(IPropertyAdapter blPropertyAdapter, IEnumerable<IPropertyAdapter> dependentPropertyAdapters)
            : base(blPropertyAdapter, dependentPropertyAdapters)
        {
        }
    }
}
