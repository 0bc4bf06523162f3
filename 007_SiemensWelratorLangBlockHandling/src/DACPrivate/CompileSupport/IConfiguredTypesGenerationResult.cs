using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// What the generation of a block's configured (OMS+) types gave: the type blobs to store in the block's loadable,
    /// the download keys of the type information, and whether and to when the OMS+ type modified time moves.
    /// </summary>
    public interface IConfiguredTypesGenerationResult
    {
        /// <summary>The generated type blobs, one per type.</summary>
        IList<byte[]> OmspBlobs { get; }

        /// <summary>The download keys of the type information (kept as the block's "OMSpTypeInfoDownloadKeys").</summary>
        string OmspTypeInfoDownloadKeys { get; }

        /// <summary>True when the block's OMS+ type modified time is to be set to <see cref="NewOmspTypeModified"/>.</summary>
        bool UpdateOmspTypeModified { get; }

        DateTime NewOmspTypeModified { get; }
    }
}
