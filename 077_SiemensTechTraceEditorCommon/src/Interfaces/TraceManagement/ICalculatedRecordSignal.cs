namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A signal of a recording that is calculated from the recorded ones rather than recorded itself.</summary>
    public interface ICalculatedRecordSignal : ITraceConfigurationSignal
    {
    }
}
