/*
 * Categories of certificate, plain members numbered from 0 in the listed order.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    public enum CertificateCategory
    {
        Device,
        TrustedClient,
        PartnerCertificate,
        DeviceCertificate,
        EmsServerCertificate,
        SocketGarrdCertificate,
        Received
    }
}
