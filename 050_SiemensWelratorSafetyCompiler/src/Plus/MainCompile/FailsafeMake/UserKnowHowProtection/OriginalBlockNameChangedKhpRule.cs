/*
 * Asks for an unlock when a referenced code block that is not of project origin now has an
 * OriginalBlockName different from the name recorded for it in the block's old original-name
 * lookup table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class OriginalBlockNameChangedKhpRule : IUserKnowHowProtectionCodedRule
	{
		private readonly IBlockReferenceResolver m_BlockReferenceResolver;

		public OriginalBlockNameChangedKhpRule(IBlockReferenceResolver blockReferenceResolver)
		{
			m_BlockReferenceResolver = blockReferenceResolver;
		}

		public KhpVerificationResult Check(IPlainSourceBlockContent blockContent)
		{
			if (blockContent == null)
			{
				throw new ArgumentNullException("blockContent");
			}
			if (!CheckForRenameOccured(((IFBlockExtension)blockContent.FPlainSourceBlock).GetFBlock<IFCodeBlock>()))
			{
				return KhpVerificationResult.Ok;
			}
			return KhpVerificationResult.UnlockNeeded;
		}

		private bool CheckForRenameOccured(IFCodeBlock codeBlock)
		{
			// With no stored table there is nothing to compare, so no rename is reported.
			if (!codeBlock.HasOldOriginalBlockNameLookupTable)
			{
				return false;
			}
			// Only IFCodeBlock values pass the filter, which also drops null entries, and
			// project-origin blocks are skipped. One key unequal to its block's current
			// OriginalBlockName is enough: key "A" against OriginalBlockName "B" returns true.
			return (from t in codeBlock.GetOldOriginalBlockNameLookupTable(m_BlockReferenceResolver.GetBlockReferencesFor(codeBlock, BlockReferenceType.Old), withInvalidReferencesAsNull: false)
			where t.Value is IFCodeBlock && !(((IFBlock)(IFCodeBlock)t.Value).FBlockExtension.Origin == BlockOrigin.Project)
			select t).Any((KeyValuePair<string, IOfflineBlockBase> t) => !t.Key.Equals(t.Value.OriginalBlockName));
		}

		public bool ChecksUnLocked => false;
	}
}
