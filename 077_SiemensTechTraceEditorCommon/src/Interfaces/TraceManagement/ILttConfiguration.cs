namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A long-term trace configuration: a trace configuration whose samples go to files.</summary>
    public interface ILttConfiguration : ITraceConfiguration
    {
    }
}
