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
    }
}
