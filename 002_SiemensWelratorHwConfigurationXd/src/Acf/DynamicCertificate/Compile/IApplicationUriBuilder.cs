using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Compile
{
    /// <summary>
    /// Application uri builder interface
    /// </summary>
    interface IApplicationUriBuilder
    {
        /// <summary>
        /// Get Application uri blob 
        /// </summary>
        /// <param name="folderName">name of folder configured in certificate manager</param>
        /// <param name="serviceType">opc ua client (Client) or Opc Ua server(server)</param>
        /// <returns></returns>
        byte[] GetApplicationUriBlob(string folderName, DynamicCertificateServiceType serviceType);
    }
}
