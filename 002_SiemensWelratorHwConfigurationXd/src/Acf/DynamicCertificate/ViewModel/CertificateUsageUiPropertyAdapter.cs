using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the dynamic certificate usage switch (the root setting; it depends on nothing).
    /// </summary>
    internal class CertificateUsageUiPropertyAdapter : CertificateUsageUiAdapterBase
    {
        internal CertificateUsageUiPropertyAdapter(IPropertyAdapter blPropertyAdapter)
            : base(blPropertyAdapter, null)
        {
        }
    }
}
