using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// IOpcUaClientsAdapterFactory to return the opcUa clients adapter.
    /// </summary>
    interface IOpcUaClientsAdapterFactory
    {
        /// <summary>
        /// Return the opc Ua clients adapter.
        /// </summary>
        /// <param name="dynamicCertificateAddOns">Dynamic certificate add ons</param>
        /// <param name="dynamicCertificateFolder">Specific Dynamic certificate folder</param>
        /// <returns></returns>
        IDictionary<string,IPropertyAdapter> GetOpcUaClientsAdapters(IDynamicCertificateAddOns dynamicCertificateAddOns, IDynamicCertificateFolder dynamicCertificateFolder);
    }
}
