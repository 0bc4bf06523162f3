namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A signal of a trace record.</summary>
    public interface ITraceRecordSignal : ITraceConfigurationSignal
    {
    }
}
