/*
 * Uses of a certificate; CertificateUsageExtensions describes all but None.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    public enum CertificateUsage
    {
        TlsServerXCert,
        EmsServerCertificate,
        None,
        Application,
        OpcUaServer
    }
}
