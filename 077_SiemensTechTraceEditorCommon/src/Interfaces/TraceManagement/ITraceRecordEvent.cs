namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace record that also holds the technology object events recorded with it.</summary>
    public interface ITraceRecordEvent
    {
        Siemens.TechTrace.Editor.Interfaces.Events.EventStatistics EventStatistics { get; }
        Siemens.TechTrace.Editor.Interfaces.Base.Core.EventState EventState { get; set; }
        Siemens.TechTrace.Editor.Interfaces.Events.IEventContainer EventContainer { get; }
        Siemens.TechTrace.Editor.Interfaces.Events.IEventFilters EventFilters { get; }
    }
}
