namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Names of hardware-model attributes (each the attribute's name as the model stores it).
    /// </summary>
    internal static class HwcnAttribute
    {
        /// <summary>The id of the web server's certificate.</summary>
        internal const string WebServerCertificateId = "WebServerCertificateId";
    }
}
