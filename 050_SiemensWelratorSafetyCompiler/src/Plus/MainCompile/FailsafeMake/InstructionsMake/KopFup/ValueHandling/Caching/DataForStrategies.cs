/*
 * Holds the data that value building strategies share for one coded block. The
 * protected-and-locked flag is read once at construction. A table from each referenced block to
 * its old name is built only on the first read of ReversedPlainNameLut. Building it throws unless
 * the flag is set, so callers check IsPlainUserKnowHowProtectedAndLocked before reading the table.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching
{
    internal class DataForStrategies : IDataForStrategies
    {
        private readonly IBlockReferenceResolver m_BlockReferenceResolver;
        private readonly Lazy<IDictionary<IOfflineBlockBase, string>> m_ReversedPlainNameLut;

        public DataForStrategies(IFCodedBlock fCodedBlock, IBlockReferenceResolver blockReferenceResolver)
        {
            m_BlockReferenceResolver = blockReferenceResolver;

            IsPlainUserKnowHowProtectedAndLocked = fCodedBlock.PlainBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
            // Lazy defers the block reference lookup, so an unprotected block never triggers it
            // and never throws.
            m_ReversedPlainNameLut = new Lazy<IDictionary<IOfflineBlockBase, string>>(() => GenerateCodedReversedNameLut(fCodedBlock.PlainBlock.GetFBlock<IFCodeBlock>()));
        }

        private IDictionary<IOfflineBlockBase, string> GenerateCodedReversedNameLut(IFCodeBlock fBlock)
        {
            if (!IsPlainUserKnowHowProtectedAndLocked)
            {
                throw new InvalidOperationException("The plain block is not user know how protected. There is nothing to be looked up in that case!");
            }
            
            // The old-name table maps names to blocks; swapping key and value allows lookup by
            // block, and ToDictionary throws ArgumentException if two names point to the same
            // block.
            return fBlock.GetOldBlockNameLookupTable(m_BlockReferenceResolver.GetBlockReferencesFor(fBlock), false).ToDictionary(t => t.Value, t => t.Key);
        }
        
        public bool IsPlainUserKnowHowProtectedAndLocked { get; }

        public IDictionary<IOfflineBlockBase, string> ReversedPlainNameLut
        {
            get
            {
                return m_ReversedPlainNameLut.Value;
            }
        }
    }
}
