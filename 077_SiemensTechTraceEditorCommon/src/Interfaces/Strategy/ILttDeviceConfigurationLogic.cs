namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a long-term trace configuration.</summary>
    public interface ILttDeviceConfigurationLogic : ITraceDeviceLogic
    {
        void ReadConfiguration(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ILttConfiguration configuration, bool readOnly);
    }
}
