namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>A path of levels (instance, folder, object), each level with the next one as its child.</summary>
    public interface ITODiagnosticsDataStructure
    {
        ITODiagnosticsData Data { get; }
        ITODiagnosticsDataStructure Child { get; }
    }
}
