namespace Siemens.TechTrace.Editor.Interfaces.Strategy.Events
{
    /// <summary>A device logic that records technology object events with its samples.</summary>
    public interface ITraceDeviceLogicEvents
    {
        bool IsEventsEnabled { get; }
        event System.EventHandler EventOptionChanged;
    }
}
