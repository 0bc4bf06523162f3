namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>The kind of an entry of the technology objects' diagnostics buffer.</summary>
    public enum TODiagnosticsEntryType
    {
        EntryTypeFB,
        EntryTypeAlarm
    }
}
