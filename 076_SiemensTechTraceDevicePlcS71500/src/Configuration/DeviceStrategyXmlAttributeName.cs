namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// Available attribute names for the TECH_TRACE XML format
    /// </summary>
    internal static class DeviceStrategyXmlAttributeName
    {
        /// <summary>
        /// Current version of the TECH_TRACE XML format
        /// </summary>
        public const string Version = "version";

        /// <summary>
        /// Device subtype which is either standard or LTT
        /// </summary>
        public const string DeviceSubtype = "deviceSubtype";

        /// <summary>
        /// Current maximum value of used UIDs in TECH_TRACE recording
        /// </summary>
        public const string MaximumUsedUid = "maximumUsedUid";

        /// <summary>
        /// Attribute names are written to project data, so changing one makes stored configurations
        /// unreadable.
        /// </summary>
        public const string SignalIdRef = "signalIdRef";
    }
}
