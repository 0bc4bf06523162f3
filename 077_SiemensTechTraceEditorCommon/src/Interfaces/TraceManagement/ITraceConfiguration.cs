namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace configuration as the device logic edits it.</summary>
    public interface ITraceConfiguration : ITraceConfigurationReadOnly
    {
    }
}
