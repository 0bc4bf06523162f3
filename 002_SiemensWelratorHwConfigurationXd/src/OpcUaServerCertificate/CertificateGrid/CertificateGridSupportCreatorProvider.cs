namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    /// <summary>
    /// Creates the supports of the certificate grids.
    /// </summary>
    internal class CertificateGridSupportCreatorProvider
    {
    }
}
