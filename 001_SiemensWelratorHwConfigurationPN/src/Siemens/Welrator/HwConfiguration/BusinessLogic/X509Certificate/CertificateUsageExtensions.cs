using System;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>The descriptions of a certificate usage.</summary>
    public static class CertificateUsageExtensions
    {
        /// <summary>
        /// The description of the given type: for the common name, e.g. "TLS server" for a TLS server certificate;
        /// empty for no usage.
        /// </summary>
        public static string CertificateUsageXDescription(this CertificateUsage certificateUsage, CertificateUsageType usageType)
        {
            if (usageType != CertificateUsageType.CommonName)
            {
                throw new ArgumentOutOfRangeException(nameof(usageType));
            }

            switch (certificateUsage)
            {
                case CertificateUsage.TlsServerXCert:
                    return "TLS server";
                case CertificateUsage.EmsServerCertificate:
                    return "EMS server";
                case CertificateUsage.Application:
                    return "Application";
                case CertificateUsage.OpcUaServer:
                    return "OPC UA server";
                default:
                    return string.Empty;
            }
        }
    }
}
