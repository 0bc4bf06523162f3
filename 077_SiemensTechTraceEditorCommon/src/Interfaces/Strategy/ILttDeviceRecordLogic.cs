namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a long-term trace record.</summary>
    public interface ILttDeviceRecordLogic : ITraceDeviceLogic
    {
        void ReadRecord(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ILttRecord record, bool readOnly);
    }
}
