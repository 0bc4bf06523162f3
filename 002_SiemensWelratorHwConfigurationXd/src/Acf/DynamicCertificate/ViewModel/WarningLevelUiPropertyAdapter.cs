using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the remaining certificate life (percent); enabled while the warning and the usage are on.
    /// </summary>
    internal class WarningLevelUiPropertyAdapter : CertificateUsageUiAdapterBase
    {
        internal WarningLevelUiPropertyAdapter(IPropertyAdapter blPropertyAdapter, IEnumerable<IPropertyAdapter> dependentPropertyAdapters)
            : base(blPropertyAdapter, dependentPropertyAdapters)
        {
        }
    }
}
