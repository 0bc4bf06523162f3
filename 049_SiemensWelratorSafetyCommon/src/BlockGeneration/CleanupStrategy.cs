namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    /// <summary>
    /// Chooses how much a cleanup removes; ContentOnly keeps the block and clears what is inside
    /// it.
    /// </summary>
    internal enum CleanupStrategy
    {
        Complete = 0,
        ContentOnly = 1,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        PlainCompiled = 2,
    }
}
