using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging
{
    /// <summary>
    /// Helps the security log writers name what they log.
    /// </summary>
    internal static class SecurityLoggerHelper
    {
        /// <summary>
        /// The name of the certificate of that id among the certificates of the object (the device whose
        /// certificate store it is); the id itself where no certificate has it.
        /// </summary>
        internal static string GetCertificateName(uint certificateId, IConfigBase configObject)
        {
            BrowsableCollection certificates = configObject == null ? null : SecurityHelper.GetCertificates(configObject, CertificateKeyType.NotSet);
            if (certificates != null)
            {
                foreach (IBrowsable certificate in certificates)
                {
                    var properties = certificate.PropertyContainer();
                    if (properties != null && Convert.ToString(properties["OpcCertificateId"]?.PropertyValue) == certificateId.ToString())
                    {
                        return Convert.ToString(properties["OpcCertificateApplicant"]?.PropertyValue);
                    }
                }
            }
            return certificateId.ToString();
        }
    }
}
