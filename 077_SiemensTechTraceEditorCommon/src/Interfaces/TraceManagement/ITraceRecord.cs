namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    public interface ITraceRecord
    {
        System.DateTime ActivationTime { get; }
        Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        Siemens.Automation.ObjectFrame.ICoreObject TraceCoreObject { get; }
    }
}
