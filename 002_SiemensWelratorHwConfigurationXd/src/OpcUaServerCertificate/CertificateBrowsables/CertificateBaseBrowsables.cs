namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// The parent of the certificate rows of a grid.
    /// </summary>
    internal class CertificateBaseBrowsables
    {
    }
}
