/*
 * Asks for an unlock when the signature service finds the block's plain source inconsistent with
 * the diverse module bit addresses cached on the plain tree. The tree comes in through Set, which
 * the verifier calls before each Check.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class DependencySystemSignatureMissmatchRule : IUserKnowHowProtectionCodedRule, INeedsPlainTree
	{
		/// <summary>
		/// Null until Set runs, and Check dereferences it, so calling Check first throws a
		/// NullReferenceException.
		/// </summary>
		private IPlainTree m_PlainTree;
		private readonly IPlainFunctionalSignatureService m_PlainFunctionalSignatureService;

		public DependencySystemSignatureMissmatchRule(IPlainFunctionalSignatureService plainFunctionalSignatureService)
		{
			m_PlainFunctionalSignatureService = plainFunctionalSignatureService;
		}

		public KhpVerificationResult Check(IPlainSourceBlockContent codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			if (!m_PlainFunctionalSignatureService.IsConsistentForUserKnowHowProtection(codeBlock.FPlainSourceBlock, m_PlainTree.CoverCache.DiverseModuleBitAddresses))
			{
				return KhpVerificationResult.UnlockNeeded;
			}
			return KhpVerificationResult.Ok;
		}

		/// <summary>
		/// False, so the verifier runs this rule only for locked blocks.
		/// </summary>
		public bool ChecksUnLocked => false;

		public void Set(IPlainTree plainTree)
		{
			if (plainTree == null)
			{
				throw new ArgumentNullException("plainTree");
			}
			m_PlainTree = plainTree;
		}
	}
}
