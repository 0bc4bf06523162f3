/*
 * Holds one long-term trace sample in get-only properties set once by the constructor, the form in
 * which samples are passed to IFileSampleWriter.WriteSamples.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Sampling.External
{
    /// <summary>One sample of a long-term trace, as read from the device.</summary>
    public class Sample : ISample
    {
        /// <summary>
        /// Values should match Signals by position, one value per signal, but the arrays are stored
        /// as given with no length check.
        /// </summary>
        public Sample(ulong sampleNumber, ulong timestamp, Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceConfigurationSignal[] signals, ValueUnion[] values, bool isValid)
        {
            SampleNumber = sampleNumber;
            Timestamp = timestamp;
            Signals = signals;
            Values = values;
            IsValid = isValid;
        }

        public ulong SampleNumber { get; }
        public ulong Timestamp { get; }
        public Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceConfigurationSignal[] Signals { get; }
        public ValueUnion[] Values { get; }
        public bool IsValid { get; }
    }
}
