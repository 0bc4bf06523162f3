namespace Siemens.TechTrace.Editor.Interfaces.Strategy.Events
{
    /// <summary>How the recording of events is triggered.</summary>
    public enum TriggerEventMode
    {
        None,
        SignalDependand,
        Immediatly
    }
}
