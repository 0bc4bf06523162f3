namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A recording of a long-term trace.</summary>
    public interface ILttRecord : ITraceRecordCommon
    {
    }
}
