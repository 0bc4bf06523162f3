/*
 * Element names for the TECH_TRACE PLC XML format, kept as constants so every reader and writer of
 * the device configuration uses the same spelling.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// Available node names for the TECH_TRACE PLC XML format
    /// </summary>
    internal static class DeviceStrategyXmlNodeName
    {
        /// <summary>
        /// Each value is spelled exactly like its constant's name, for example Signal is "Signal",
        /// but renaming a constant does not change the XML.
        /// </summary>
        public const string PlcConfiguration = "PlcConfiguration";
        public const string IdentHandling = "IdentHandling";
        public const string Recording = "Recording";
        public const string Trigger = "Trigger";
        public const string PersistentTraces = "PersistentTraces";
        public const string Signals = "Signals";
        public const string Signal = "Signal";
        public const string SampleEvent = "SampleEvent";
        public const string TriggerTag = "TriggerTag";
        public const string IdentRef = "IdentRef";
        public const string Events = "Events";
    }
}
