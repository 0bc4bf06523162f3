namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>The kind of block a call stack element of a diagnostics entry stands in.</summary>
    public enum BlockType
    {
        None,
        PA,
        UDTVar,
        GenericVar
    }
}
