using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// This is the read side of a code block compile result. Errors may be empty but is expected to
    /// be non-null.
    /// </summary>
    public interface ICodeBlockCompileResultReader
    {
        /// <summary>
        /// Returns a list of error messages.
        /// </summary>
        IEnumerable<string> Errors { get; }

        /// <summary>What the generation of the block's configured (OMS+) types gave, as the compiler set it (null where it set none).</summary>
        IConfiguredTypesGenerationResult ConfiguredTypesGenerationResult { get; }
    }
}
