namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>A block of the call stack of a motion control command.</summary>
    public interface IUIStackElement
    {
        string Name { get; }
        long BlockId { get; }
        int UnitRefId { get; }
        int UId { get; }
        BlockType BlockTypeElement { get; }
        ITODiagnosticsDataStructure ReferenceStructure { get; }
    }
}
