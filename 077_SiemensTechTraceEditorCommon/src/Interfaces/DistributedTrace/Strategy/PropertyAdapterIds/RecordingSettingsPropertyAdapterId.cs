namespace Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.PropertyAdapterIds
{
    /// <summary>
    /// The names of the recording settings' property adapters (each its own name; with the resource prefix
    /// "Property_RecordingSettings_" they name the property's texts).
    /// </summary>
    public static class RecordingSettingsPropertyAdapterId
    {
        public const string RecordingSettingsSampleEvent = nameof(RecordingSettingsSampleEvent);
        public const string RecordingSettingsCycleTime = nameof(RecordingSettingsCycleTime);
        public const string RecordingSettingsCycleTimeUnit = nameof(RecordingSettingsCycleTimeUnit);
        public const string RecordingSettingsCycleReduction = nameof(RecordingSettingsCycleReduction);
        public const string RecordingSettingsTriggerEventMode = nameof(RecordingSettingsTriggerEventMode);
        public const string RecordingSettingsNumberOfSamples = nameof(RecordingSettingsNumberOfSamples);
        public const string RecordingSettingsRecordingDuration = nameof(RecordingSettingsRecordingDuration);
        public const string RecordingDurationUnit = nameof(RecordingDurationUnit);
        public const string RecordingSettingsFolderPath = nameof(RecordingSettingsFolderPath);
    }
}
