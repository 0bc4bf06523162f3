namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// Creates and signs X.509 certificates.
    /// </summary>
    public interface IX509CertificateHandler
    {
    }
}
