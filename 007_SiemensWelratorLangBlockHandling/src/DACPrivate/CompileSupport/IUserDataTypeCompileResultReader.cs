using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// OMSpBlobs is an empty list, not null, when the compile produced no store points.
    /// </summary>
    public interface IUserDataTypeCompileResultReader
    {
        /// <summary>
        /// Returns a list of error messages.
        /// </summary>
        IEnumerable<string> Errors { get; }

        /// <summary>
        /// The OMSPBlobs (only for store points, otherwise empty list.)
        /// </summary>
        IList<byte[]> OMSpBlobs { get; }

        /// <summary>What the generation of the block's configured (OMS+) types gave, as the compiler set it (null where it set none).</summary>
        IConfiguredTypesGenerationResult ConfiguredTypesGenerationResult { get; }
    }
}
