/*
 * Collects string constants for trace configuration settings, grouped as trigger, pre-trigger,
 * trigger tag, event matching, sample event, reduction, duration, persistent traces and saving to
 * card. Every value spells its own identifier. Changing a value while keeping the name therefore
 * changes the string any lookup sees, with no compile error.
 */
namespace Siemens.TechTrace.Device.Plc.Constants
{
    internal static class ConfigurationPaNames
    {
        public const string TriggerClass = "TriggerClass";

        /// <summary>
        /// Pre-trigger, reduction and duration each come as a value with unit and description
        /// strings; only pre-trigger adds a label.
        /// </summary>
        public const string PreTriggerLabel = "PreTriggerLabel";
        public const string PreTrigger = "PreTrigger";
        public const string PreTriggerUnit = "PreTriggerUnit";
        public const string PreTriggerDescription = "PreTriggerDescription";

        public const string TriggerMode = "TriggerMode";

        /// <summary>
        /// The trigger tag carries its address, data type and type length alongside the tag itself.
        /// </summary>
        public const string TriggerTagLabel = "TriggerTagLabel";
        public const string TriggerTag = "TriggerTag";
        public const string TriggerTagAddress = "TriggerTagAddress";
        public const string TriggerTagDataType = "TriggerTagDataType";
        public const string TriggerTagTypeLength = "TriggerTagTypeLength";

        public const string EventTypeLabel = "EventTypeLabel";
        public const string EventType = "EventType";
        /// <summary>
        /// EventMatchText sits next to the numbered EventMatchText1 and EventMatchText2; each is a
        /// distinct string.
        /// </summary>
        public const string EventMatchPattern = "EventMatchPattern";
        public const string EventMatchText = "EventMatchText";
        public const string EventMatchText1 = "EventMatchText1";
        public const string EventMatchText2 = "EventMatchText2";
        public const string TriggerUserControlLabel = "TriggerUserControlLabel";

        public const string SampleEventClass = "SampleEventClass";
        public const string SampleEvent = "SampleEvent";
        public const string SampleEventAddress = "SampleEventAddress";
        public const string SampleEventCycleTime = "SampleEventCycleTime";

        public const string Reduction = "Reduction";
        public const string ReductionUnit = "ReductionUnit";
        public const string ReductionDescription = "ReductionDescription";

        public const string Duration = "Duration";
        public const string DurationUnit = "DurationUnit";
        public const string DurationDescription = "DurationDescription";
        public const string UseDurationFullBuffer = "UseDurationFullBuffer";

        public const string MaximumDuration = "MaximumDuration";

        /// <summary>
        /// Has the same value as PropertyViewControlNames.TreeNodeTraceToCard.
        /// </summary>
        public const string TreeNodeTraceToCard = "TreeNodeTraceToCard";

        /// <summary>
        /// The persistent traces group covers saving to card, the number of measurements, required
        /// memory, the recording action and overwrite protection.
        /// </summary>
        public const string PersistentTracesClass = "PersistentTracesClass";
        public const string EnableSaveToCard = "EnableSaveToCard";
        public const string NumberOfMeasurements = "NumberOfMeasurements";
        public const string RequiredMemoryLabel = "RequiredMemoryLabel";
        public const string RequiredMemoryDescription = "RequiredMemoryDescription";
        public const string RecordingAction = "RecordingAction";
        public const string OverWriteProtectionIcon = "OverWriteProtectionIcon";
        public const string OverWriteProtectionMessage = "OverWriteProtectionMessage";
        public const string IncludeTechnologyObjectEvents = "IncludeTechnologyObjectEvents";
    }
}
