namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a trace record (a recorded measurement in the project).</summary>
    public interface ITraceDeviceRecordLogic : ITraceDeviceLogic
    {
        void ReadRecord(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceRecord record, bool readOnly);
    }
}
