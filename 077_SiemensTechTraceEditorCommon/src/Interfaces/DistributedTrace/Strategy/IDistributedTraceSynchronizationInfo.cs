namespace Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy
{
    /// <summary>
    /// How the recording of one device is synchronized with the others of a distributed trace: whether the clocks are
    /// synchronized by IRT, the time stamp of the synchronization and of the device's end trigger.
    /// </summary>
    public interface IDistributedTraceSynchronizationInfo
    {
        bool IsIrt { get; }
        ulong SynchronizationTimestamp { get; }
        ulong EndTriggerTimestamp { get; }
        event System.EventHandler EndTriggerOccured;
    }
}
