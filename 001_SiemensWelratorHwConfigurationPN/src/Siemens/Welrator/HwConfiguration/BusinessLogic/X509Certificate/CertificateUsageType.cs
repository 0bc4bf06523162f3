namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>Which description of a certificate usage is wanted (see CertificateUsageExtensions).</summary>
    public enum CertificateUsageType
    {
        /// <summary>The name a service shows for the usage.</summary>
        CommonName
    }
}
