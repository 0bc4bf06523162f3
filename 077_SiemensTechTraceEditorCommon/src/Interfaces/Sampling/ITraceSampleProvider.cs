namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>The samples of a trace record: where each signal's column is, how many there are, and readers and writers of them.</summary>
    public interface ITraceSampleProvider
    {
        uint SampleCount { get; }
        uint SampleLimit { get; set; }
        int SampleBaseIndex { get; }
        long SampleBaseTimeStamp { get; }
        bool TryGetSignalIndex(int signalId, out int signalIndex);
        ITraceSampleWriter CreateWriter();
        ITraceSampleWriter CreateWriter(bool append);
        ITraceSampleReader CreateReader(int firstSample, int lastSample, TraceSampleReaderSettings settings);
    }
}
