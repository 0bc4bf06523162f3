namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Filter settings on which the protection and related tree visitors work on.
    /// </summary>
    internal enum TreeFilterMode
    {
        /// <summary>
        /// Visits all code block instructions.
        /// </summary>
        AllBlocks,

        /// <summary>
        /// Visits all code block instructions containing failsafe logic.
        /// </summary>
        OnlyGenerationNeededBlocks,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NoTreeFiltering = 2,
    }
}
