namespace Siemens.TechTrace.Editor.Interfaces.Sampling.External
{
    /// <summary>One sample written to a long-term trace's files: its number, time stamp and one value per signal.</summary>
    public interface ISample
    {
        ulong SampleNumber { get; }
        ulong Timestamp { get; }
        Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceConfigurationSignal[] Signals { get; }
        ValueUnion[] Values { get; }
        bool IsValid { get; }
    }
}
