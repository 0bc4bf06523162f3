namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a trace configuration.</summary>
    public interface ITraceDeviceConfigurationLogic : ITraceDeviceLogic
    {
        void ReadConfiguration(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceConfiguration configuration, bool readOnly);
    }
}
