namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>One level of a diagnostics data structure: its name, description and kind.</summary>
    public interface ITODiagnosticsData
    {
        string Name { get; }
        string Description { get; }
        TODiagnosticsStructureType DataType { get; }
    }
}
