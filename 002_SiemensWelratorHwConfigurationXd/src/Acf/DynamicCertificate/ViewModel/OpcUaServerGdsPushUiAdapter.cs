using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the OPC UA server's global discovery push setting (read by the dialog).
    /// </summary>
    internal class OpcUaServerGdsPushUiAdapter : CertificateUsageUiAdapterBase
    {
        internal OpcUaServerGdsPushUiAdapter(IPropertyAdapter blPropertyAdapter)
            : base(blPropertyAdapter, null)
        {
        }
    }
}
