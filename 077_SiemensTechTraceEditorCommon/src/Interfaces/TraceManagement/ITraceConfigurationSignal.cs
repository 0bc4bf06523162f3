namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    public interface ITraceConfigurationSignal
    {
    }
}
