namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>What the standard and the long-term trace records have in common: the job that records them and its state.</summary>
    public interface ITraceRecordCommon
    {
        string RecordName { get; set; }
        TraceJobState JobState { get; set; }
        Siemens.Automation.Basics.MultiLanguageString JobStateMessage { get; set; }
        Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        System.DateTime ActivationTime { get; set; }
        ulong CycleTimeInNs { get; set; }
        bool IsEmptyTrace { get; }
        Siemens.TechTrace.Editor.Interfaces.DistributedTrace.IDistributedTraceInformation DistributedTraceInformation { get; }
    }
}
