using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// IDynamicCertificateHandlerFactory Interface for factory to create the dynamicCertificate handler based on input
    /// </summary>
    internal interface IDynamicCertificateHandlerFactory
    {
        /// <summary>
        /// Create the dynamicCertificate handler
        /// </summary>
        /// <param name="serviceType">service / client uri</param>
        /// <returns>returns IDynamicCertificateClientHandler if successful else throws exception</returns>
        IDynamicCertificateClientHandler Create(DynamicCertificateServiceType serviceType);
    }
}
