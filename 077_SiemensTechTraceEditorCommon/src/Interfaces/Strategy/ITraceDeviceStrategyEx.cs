namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>Tells when the trace-relevant configuration of the device changed.</summary>
    public interface ITraceDeviceStrategyEx
    {
        event System.EventHandler TraceDeviceConfigurationChanged;
    }
}
