namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces
{
    /// <summary>
    /// Provides the dependency information for the sanity-check implementation
    /// </summary>
    internal interface ISanityCheckImplDependeny
    {
        /// <summary>
        /// Gets a value indicating whether the target plus.
        /// </summary>
        bool PlusTarget { get; }
    }
}
