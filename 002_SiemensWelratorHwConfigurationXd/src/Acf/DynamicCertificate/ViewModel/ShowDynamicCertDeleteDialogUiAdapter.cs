using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the check box that shows the delete confirmation dialog again.
    /// </summary>
    internal class ShowDynamicCertDeleteDialogUiAdapter : CertificateUsageUiAdapterBase
    {
        internal ShowDynamicCertDeleteDialogUiAdapter(IPropertyAdapter blPropertyAdapter)
            : base(blPropertyAdapter, null)
        {
        }
    }
}
