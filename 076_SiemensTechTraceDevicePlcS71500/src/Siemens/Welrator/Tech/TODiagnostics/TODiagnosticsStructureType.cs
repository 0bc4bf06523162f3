namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>What a level of a diagnostics data structure stands for.</summary>
    public enum TODiagnosticsStructureType
    {
        Instance,
        Folder,
        Object
    }
}
