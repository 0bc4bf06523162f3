namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>What the standard and the long-term trace records have in common.</summary>
    public interface ITraceRecordCommon
    {
    }
}
