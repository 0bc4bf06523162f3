namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A signal of a trace configuration.</summary>
    public interface ITraceConfigurationSignal
    {
        System.Drawing.Color DisplayColor { get; }
    }
}
