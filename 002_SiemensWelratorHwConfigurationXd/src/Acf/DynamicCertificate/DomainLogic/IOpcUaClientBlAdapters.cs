using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// IOpcUaClientBlAdapters interface
    /// </summary>
    interface IOpcUaClientBlAdapters
    {
        /// <summary>
        /// Return the OpcUaClientBL Adapters
        /// </summary>
        /// <returns></returns>
        IList<IPropertyAdapter> GetPropertyAdapters();
    }
}
