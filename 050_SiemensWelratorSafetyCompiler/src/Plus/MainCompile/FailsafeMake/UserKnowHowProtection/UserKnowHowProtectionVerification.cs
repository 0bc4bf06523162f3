/*
 * Runs the know-how-protection rules over every protected code block of each plain tree, then
 * cancels the compile once with all failures. Locked blocks get every rule, and unlocked ones get
 * only the rules whose ChecksUnLocked is true. Rules that need the tree receive it through Set
 * right before Check. Each block stops at its first failing rule, and that result becomes an
 * UnlockNeeded or RemoveKnowHowProtection feedback entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class UserKnowHowProtectionVerification : IUserKnowHowProtectionVerification
	{
		private readonly IEnumerable<IUserKnowHowProtectionCodedRule> m_AllRules;
		private readonly IEnumerable<IUserKnowHowProtectionCodedRule> m_RulesUnlocked;
		private readonly ICompileFeedbackProvider m_CompileFeedbackProvider;

		public UserKnowHowProtectionVerification(IEnumerable<IUserKnowHowProtectionCodedRule> rules, ICompileFeedbackProvider compileFeedbackProvider)
		{
			m_AllRules = rules;
			// Filtered once and copied with ToList, so each rule's ChecksUnLocked is read only at
			// construction.
			m_RulesUnlocked = m_AllRules.Where((IUserKnowHowProtectionCodedRule t) => t.ChecksUnLocked).ToList();
			m_CompileFeedbackProvider = compileFeedbackProvider;
		}

		public void Verify(IEnumerable<IPlainTree> plainTrees)
		{
			if (plainTrees == null)
			{
				throw new ArgumentNullException("plainTrees");
			}
			// Collects entries over all trees, so a single cancel call reports every failing
			// block.
			List<IFeedbackEntry> list = new List<IFeedbackEntry>();
			foreach (IPlainTree plainTree in plainTrees)
			{
				foreach (IPlainSourceBlockContent userKnowHowProtectedBlock in GetUserKnowHowProtectedBlocks(plainTree))
				{
					VerifyBlock(userKnowHowProtectedBlock, plainTree, list);
				}
			}
			// Nothing is cancelled when every block passes.
			if (list.Any())
			{
				m_CompileFeedbackProvider.CompileFeedback.CancelCompile(list);
			}
		}

		private void VerifyBlock(IPlainSourceBlockContent userKnowHowProtectedBlock, IPlainTree plainTree, List<IFeedbackEntry> feedbackEntries)
		{
			foreach (IUserKnowHowProtectionCodedRule rule in GetRules(userKnowHowProtectedBlock.FPlainSourceBlock))
			{
				(rule as INeedsPlainTree)?.Set(plainTree);
				KhpVerificationResult khpVerificationResult = rule.Check(userKnowHowProtectedBlock);
				// Any non-zero result adds one entry and breaks the loop, so each block reports at
				// most one failure, from the first failing rule in enumeration order.
				if (khpVerificationResult != 0)
				{
					feedbackEntries.Add(GetUserUnlockForBlockEntry(userKnowHowProtectedBlock.FPlainSourceBlock, khpVerificationResult));
					break;
				}
			}
		}

		private IEnumerable<IUserKnowHowProtectionCodedRule> GetRules(IFPlainBlock userKnowHowProtectedBlock)
		{
			if (userKnowHowProtectedBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				return m_AllRules;
			}
			return m_RulesUnlocked;
		}

		private IFeedbackEntry GetUserUnlockForBlockEntry(IFPlainBlock userKnowHowProtectedBlock, KhpVerificationResult result)
		{
			IFeedbackEditorDefinition editor = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition((IOfflineBlockBase)userKnowHowProtectedBlock.FBlock);
			switch (result)
			{
				case KhpVerificationResult.UnlockNeeded:
					return FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.Compile, (IOfflineBlockBase)userKnowHowProtectedBlock.FBlock), (MessageClass)3, FeedbackMessage.PLUS_FMake_UserKnowHowProtection_UnlockNeeded, userKnowHowProtectedBlock.FBlock.Cpu, editor, userKnowHowProtectedBlock.FBlock.BlockName);
				case KhpVerificationResult.RemoveKhpNeeded:
					return FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.Compile, (IOfflineBlockBase)userKnowHowProtectedBlock.FBlock), (MessageClass)3, FeedbackMessage.PLUS_FMake_UserKnowHowProtection_RemoveKnowHowProtection, userKnowHowProtectedBlock.FBlock.Cpu, editor, userKnowHowProtectedBlock.FBlock.BlockName);
				default:
					// Only the two failing results map to messages; any other value, including a
					// passing result, throws.
					throw new ArgumentOutOfRangeException("result");
			}
		}

		private IEnumerable<IPlainSourceBlockContent> GetUserKnowHowProtectedBlocks(IPlainTree plainTree)
		{
			// Keeps protected blocks whose FBlock is an IFCodeBlock; other protected blocks are
			// never checked.
			return from t in plainTree.GetAllCodeBlocks()
			where t.FPlainSourceBlock.IsPlainCodeBlockUserKnowHowProtected && t.FPlainSourceBlock.FBlock is IFCodeBlock
			select t;
		}
	}
}
