namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>What the standard and the long-term trace records have in common: the configuration they were recorded
    /// with, the job that records them and its state.</summary>
    public interface ITraceRecordCommon : ITraceConfigurationReadOnly
    {
        string RecordName { get; set; }
        TraceJobState JobState { get; set; }
        Siemens.Automation.Basics.MultiLanguageString JobStateMessage { get; set; }
        new Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        System.DateTime ActivationTime { get; set; }
        new ulong CycleTimeInNs { get; set; }
        new bool IsEmptyTrace { get; }
        Siemens.TechTrace.Editor.Interfaces.DistributedTrace.IDistributedTraceInformation DistributedTraceInformation { get; }
    }
}
