namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    public interface ITraceConfigurationSignal
    {
        System.Drawing.Color DisplayColor { get; }
    }
}
