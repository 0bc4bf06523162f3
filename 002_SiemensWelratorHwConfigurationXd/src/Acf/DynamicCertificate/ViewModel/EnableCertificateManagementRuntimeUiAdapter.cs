using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the switch that takes the certificates from the certificate management during runtime.
    /// </summary>
    internal class EnableCertificateManagementRuntimeUiAdapter : CertificateUsageUiAdapterBase
    {
        internal EnableCertificateManagementRuntimeUiAdapter(IPropertyAdapter blPropertyAdapter)
            : base(blPropertyAdapter, null)
        {
        }
    }
}
