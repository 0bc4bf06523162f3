/*
 * Asks for an unlock when the block content is marked stored-inconsistent, or when its plain
 * source block is not stored consistent under know-how protection; otherwise it passes. It runs
 * only for locked blocks.
 */
using System;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class StoredConsistentBlockKhpRule : IUserKnowHowProtectionCodedRule
	{
		public KhpVerificationResult Check(IPlainSourceBlockContent codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			if (codeBlock.StoredInconsistent || !codeBlock.FPlainSourceBlock.IsUserKnowProtectedStoredConsistent)
			{
				return KhpVerificationResult.UnlockNeeded;
			}
			return KhpVerificationResult.Ok;
		}

		public bool ChecksUnLocked => false;
	}
}
