namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>An entry of the technology objects' diagnostics buffer.</summary>
    public interface ITODiagnosticsEntry
    {
        ulong Timestamp { get; }
        TODiagnosticsEntryType EntryType { get; }
    }
}
