using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// CertificateConfigurationFactory interface
    /// </summary>
    interface ICertificateConfigurationFactory
    {
        /// <summary>
        /// create name for property adapter.
        /// </summary>
        /// <param name="propertyName">Property name for the adapter</param>
        /// <returns>return property adapter</returns>
        IPropertyAdapter CreatePropertyAdapter(string propertyName);
    }
}
