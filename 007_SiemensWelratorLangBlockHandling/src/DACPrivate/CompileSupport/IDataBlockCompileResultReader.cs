using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// This is what the engineering system reads back after a data block compile.
    /// </summary>
    public interface IDataBlockCompileResultReader
    {
        /// <summary>
        /// Returns a list of error messages.
        /// </summary>
        IEnumerable<string> Errors { get; }

        /// <summary>
        /// The OMSPBlobs (only for store points, otherwise empty list.)
        /// </summary>
        IList<byte[]> OMSpBlobs { get; }

        /// <summary>
        /// The classic start values (at least byte[0]).
        /// </summary>
        IEnumerable<byte> ClassicBlob { get; }

        /// <summary>
        /// The retain start values (at least byte[0]).
        /// </summary>
        IEnumerable<byte> RetainBlob { get; }

        /// <summary>
        /// The volatile start values (at least byte[0]).
        /// </summary>
        IEnumerable<byte> VolatileBlob { get; }

        /// <summary>What the generation of the block's configured (OMS+) types gave, as the compiler set it (null where it set none).</summary>
        IConfiguredTypesGenerationResult ConfiguredTypesGenerationResult { get; }
    }
}
