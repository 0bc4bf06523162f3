namespace Siemens.Welrator.OpcUa.Common
{
    /// <summary>
    /// The names of the attributes of a server interface's configuration object (its generic attribute set).
    /// </summary>
    public static class OpcUaServerConfigurationAttributes
    {
        /// <summary>Whether the server interface is included in the download (bool).</summary>
        public const string IncludeForDownload = nameof(IncludeForDownload);
    }
}
