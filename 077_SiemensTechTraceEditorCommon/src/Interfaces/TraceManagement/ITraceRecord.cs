namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A recording of a trace: when it was activated, on which device, of which trace, and its samples.</summary>
    public interface ITraceRecord : ITraceRecordCommon, ITraceConfigurationReadOnly
    {
        new Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        new bool IsEmptyTrace { get; }
        new ulong CycleTimeInNs { get; set; }
        string RecordComment { get; set; }
        string RecordAuthor { get; set; }
        System.DateTime TimeStamp { get; set; }
        Siemens.TechTrace.Editor.Interfaces.Sampling.ITraceSampleProvider SampleProvider { get; }
    }
}
