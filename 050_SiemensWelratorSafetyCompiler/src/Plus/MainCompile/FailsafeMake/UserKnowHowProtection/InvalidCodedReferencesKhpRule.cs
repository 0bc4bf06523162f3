/*
 * Asks for an unlock when any block name recorded in the coded block's old lookup table no longer
 * resolves to a block. The resolver is invalidated for the code block first, and then its old
 * references are fetched and matched against that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class InvalidCodedReferencesKhpRule : IUserKnowHowProtectionCodedRule
	{
		private readonly IBlockReferenceResolver m_BlockReferenceResolver;

		public InvalidCodedReferencesKhpRule(IBlockReferenceResolver blockReferenceResolver)
		{
			m_BlockReferenceResolver = blockReferenceResolver;
		}

		public bool ChecksUnLocked => false;

		public KhpVerificationResult Check(IPlainSourceBlockContent codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			// The cast assumes the plain source block is an IFPlainBlock<IFCodedSystemBlock>; any
			// other kind throws InvalidCastException.
			IFCodeBlock fCodeBlock = ((IFPlainBlock<IFCodedSystemBlock>)codeBlock.FPlainSourceBlock).CodedBlock.GetFBlock<IFCodeBlock>();
			// Invalidation comes first, so the references read on the next line are gathered after
			// it.
			m_BlockReferenceResolver.Invalidate(fCodeBlock);
			var blockReferencesFor = m_BlockReferenceResolver.GetBlockReferencesFor(fCodeBlock, BlockReferenceType.Old);
			// withInvalidReferencesAsNull keeps names that no longer resolve, with a null value; any such entry
			// means a reference has gone.
			if (!fCodeBlock.GetOldBlockNameLookupTable(blockReferencesFor, withInvalidReferencesAsNull: true).Any((KeyValuePair<string, IOfflineBlockBase> t) => t.Value == null))
			{
				return KhpVerificationResult.Ok;
			}
			return KhpVerificationResult.UnlockNeeded;
		}
	}
}
