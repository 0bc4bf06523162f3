namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A recording of a trace: when it was activated, on which device, of which trace.</summary>
    public interface ITraceRecord : ITraceRecordCommon
    {
        System.DateTime ActivationTime { get; }
        Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        Siemens.Automation.ObjectFrame.ICoreObject TraceCoreObject { get; }
    }
}
