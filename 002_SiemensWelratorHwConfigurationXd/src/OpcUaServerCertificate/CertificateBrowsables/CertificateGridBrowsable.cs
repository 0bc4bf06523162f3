namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// A certificate as a row of the certificate grids.
    /// </summary>
    internal class CertificateGridBrowsable
    {
    }
}
