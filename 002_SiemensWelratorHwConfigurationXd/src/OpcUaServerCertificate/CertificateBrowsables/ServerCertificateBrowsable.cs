namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// A server certificate as the certificate picker shows it.
    /// </summary>
    internal class ServerCertificateBrowsable
    {
    }
}
