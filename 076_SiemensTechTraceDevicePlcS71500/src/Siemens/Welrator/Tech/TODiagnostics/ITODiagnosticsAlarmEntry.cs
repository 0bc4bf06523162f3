namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>A diagnostics entry of an alarm of a technology object.</summary>
    public interface ITODiagnosticsAlarmEntry : ITODiagnosticsEntry
    {
        string Name { get; }
        string AlarmType { get; }
        string EventText { get; }
        EventStatus Status { get; }
        string TO { get; }
        string TOType { get; }
        ITODiagnosticsDataStructure TOStructure { get; }
    }
}
