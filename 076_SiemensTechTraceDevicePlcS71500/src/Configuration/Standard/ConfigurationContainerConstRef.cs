/*
 * Holds string constants whose values equal their own names through nameof, so renaming a constant
 * also changes the string bound to it; nested classes group the names by the part of the
 * configuration they belong to.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
    /// <summary>
    /// The names of the standard configuration's parts and of their properties, as the persistent traces' property
    /// container binds to them (by nameof).
    /// </summary>
    internal static class ConfigurationContainerConstRef
    {
        public const string PersistentTraces = nameof(PersistentTraces);

        /// <summary>
        /// Each constant's value is its own name, e.g. EnableSaveToCard is "EnableSaveToCard"; a
        /// binding that spells the name differently finds nothing.
        /// </summary>
        internal static class PersGlobalFeatures
        {
            public const string PersistentTracesClass = nameof(PersistentTracesClass);
            public const string EnableSaveToCard = nameof(EnableSaveToCard);
            public const string NumberOfMeasurements = nameof(NumberOfMeasurements);
            public const string RecordingAction = nameof(RecordingAction);
            public const string RequiredMemory = nameof(RequiredMemory);
            public const string RequiredMemoryLabel = nameof(RequiredMemoryLabel);
            public const string RequiredMemoryDescription = nameof(RequiredMemoryDescription);
            public const string OverWriteProtectionIcon = nameof(OverWriteProtectionIcon);
            public const string OverWriteProtectionMessage = nameof(OverWriteProtectionMessage);
        }

        internal static class DeviceConfigurationSampleEvent
        {
            /// <summary>
            /// Its value is "Duration", the name of the sample event's property.
            /// </summary>
            public const string Duration = nameof(Duration);
        }
    }
}
