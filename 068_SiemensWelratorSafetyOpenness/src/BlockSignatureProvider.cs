/*
 * Reads a block's functional signature from its signature supplement, returning zero unless the
 * block is valid, up to date and used in the F-program.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;

namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Provides access to the signatures of blocks.
    /// </summary>
    internal class BlockSignatureProvider : IBlockSignatureProvider
    {
        /// <summary>
        /// Explicit implementation, so callers reach it only through an IBlockSignatureProvider
        /// reference.
        /// </summary>
        ulong IBlockSignatureProvider.GetFunctionalSignature(IFBlock block)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            // The supplement is read only when all three checks pass.
            if (block.IsValid && block.IsUpToDate && block.UsedInFProgram)
            {
                return block.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
            }
            else
            {
                // Zero is the failure result the interface documents.
                return 0ul;
            }
        }
    }
}
