/*
 * Walks every call chain that starts at the runtime group's main safety block and reports errors
 * and warnings for chains that are too deep, for recursion, and for too deep nesting of FC calls
 * and multi-instance calls. Check sets the shared context and result list and then starts a
 * depth-first recursion through CheckCalledBlocks and CheckChildren. Each step carries three
 * things: the call depth, a separate nesting counter for FC and multi-instance calls, and the list
 * of blocks on the current path. Each finding is added to m_Result and attached to the calling
 * block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Rtg
{
	internal class CheckCallChain : ISemanticRule
	{
		private const int FcallCorrection = 2;

		private const int FobSplitCorrection = 1;

		/// <summary>
		/// Same value as the literal 21 used by the depth error and warning checks below.
		/// </summary>
		private const int MaxNestingLevelAllowedAfterCorrection = 21;

		private const int WarnMaxNestingLevel = 8;

		private const int MaxMultiInstanceAndFcChainNestingLevel = 8;

		/// <summary>
		/// Set by Check before the traversal starts, and read by the child lookup and the feedback
		/// factories, so Check must run before any other member.
		/// </summary>
		private ISemanticContext m_SemanticContext;

		private List<IFeedbackEntry> m_Result;

		public List<IFeedbackEntry> Check(ISemanticContext context)
		{
			m_SemanticContext = context;
			m_Result = new List<IFeedbackEntry>();
			// The main block is the root of every path and the first entry of the parent list; its
			// direct callees start at call depth 1.
			IFCodeBlock iFCodeBlock = context.CurrentPlainTree.Runtimegroup.MainBlocks.MainSafetyBlock as IFCodeBlock;
			IList<IFCodeBlock> parentBlocks = new List<IFCodeBlock> { iFCodeBlock };
			foreach (IPlainCallable plainCallable in GetCalledChildren(iFCodeBlock))
			{
				CheckCalledBlocks(1u, GetNextNestingLevel(plainCallable, 0u), plainCallable, parentBlocks);
			}
			return m_Result;
		}

		/// <summary>
		/// Checks chain length first, so a recursive call is still measured before recursion stops
		/// the descent along that path.
		/// </summary>
		private void CheckCalledBlocks(uint currentLevel, uint currentNestingLevel, IPlainCallable currentBlock, IList<IFCodeBlock> parentBlocks)
		{
			CheckCallChainLength(currentLevel, parentBlocks);
			if (!CheckForRecursion(currentBlock, parentBlocks))
			{
				CheckForMultiInstanceNestingDepth(currentNestingLevel, currentBlock, parentBlocks);
				CheckChildren(currentLevel, currentNestingLevel, currentBlock, parentBlocks);
			}
		}

		/// <summary>
		/// Descends only into blocks whose extension marks them as user blocks of user origin;
		/// calls to any other block are checked themselves but their callees are not explored.
		/// </summary>
		private void CheckChildren(uint currentLevel, uint currentNestingLevel, IPlainCallable currentBlock, IList<IFCodeBlock> parentBlocks)
		{
			if (IsFPlainUserBlock(currentBlock))
			{
				foreach (IPlainCallable item in GetCalledChildren(currentBlock))
				{
					// Each child gets its own copy of the path with the current callee appended,
					// so sibling calls never see each other's blocks.
					CheckCalledBlocks(currentLevel + 1u, GetNextNestingLevel(item, currentNestingLevel), item, GetUpdatedParentsList(parentBlocks, currentBlock.CalledCodeBlock));
				}
			}
		}

		/// <summary>
		/// Adds the deepest UDT nesting found in the callee's interface to the counter; for
		/// example, counter 6 plus UDT depth 2 gives 8, which is an error.
		/// </summary>
		private void CheckForMultiInstanceNestingDepth(uint currentNestingLevel, IPlainCallable currentBlock, IList<IFCodeBlock> parentBlocks)
		{
			int additionalLevelThroughFudtParameter = GetAdditionalLevelThroughFudtParameter(currentBlock);
			if ((long)currentNestingLevel + (long)additionalLevelThroughFudtParameter >= 8)
			{
				m_Result.Add(CreateMultiInstanceNestingDepthFeedbackEntry(parentBlocks.Last()));
			}
		}

		/// <summary>
		/// A callee already on the path closes a cycle; returning true stops the descent so the
		/// traversal ends.
		/// </summary>
		private bool CheckForRecursion(IPlainCallable currentBlock, IList<IFCodeBlock> parentBlocks)
		{
			if (parentBlocks.Contains(currentBlock.CalledCodeBlock))
			{
				CreateRecursionFeedbackEntries(currentBlock, parentBlocks);
				return true;
			}
			return false;
		}

		private void CheckCallChainLength(uint currentLevel, IList<IFCodeBlock> parentBlocks)
		{
			CheckCallChainLengthForError(currentLevel, parentBlocks);
			CheckCallChainLengthForWarning(currentLevel, parentBlocks);
		}

		/// <summary>
		/// Warns for depths 9 through 21 only; depths above 21 get the error instead, so each call
		/// gets at most one of the two.
		/// </summary>
		private void CheckCallChainLengthForWarning(uint currentLevel, IList<IFCodeBlock> parentBlocks)
		{
			if (currentLevel <= 21 && currentLevel > 8)
			{
				m_Result.Add(CreateWarningNestingLevelFeedbackEntry(parentBlocks.Last()));
			}
		}

		private void CheckCallChainLengthForError(uint currentLevel, IList<IFCodeBlock> parentBlocks)
		{
			if (currentLevel > 21)
			{
				m_Result.Add(CreateMaxNestingLevelReachedFeedbackEntry(parentBlocks.Last()));
			}
		}

		private IPlainCallables GetCalledChildren(IFCodeBlock block)
		{
			object kopFupContent = m_SemanticContext.GetKopFupContent(block);
			// The content is cast directly, so content that is not an IPlainGlobalDataContainer
			// throws InvalidCastException.
			return ((IPlainGlobalDataContainer)kopFupContent).Callables;
		}

		private IPlainCallables GetCalledChildren(IPlainCallable block)
		{
			return GetCalledChildren(block.CalledCodeBlock);
		}

		/// <summary>
		/// Looks only at the direct members of the return, in-out, input and output sections that
		/// exist, and returns the largest UDT depth among them, or 0 when none of these members is
		/// a UDT.
		/// </summary>
		private int GetAdditionalLevelThroughFudtParameter(IPlainCallable callable)
		{
			IFCodeBlock calledCodeBlock = callable.CalledCodeBlock;
			IEnumerable<IFDataMember> source = calledCodeBlock.BlockInterface.HasReturns ? calledCodeBlock.BlockInterface.Returns.Children : Enumerable.Empty<IFDataMember>();
			IEnumerable<IFDataMember> second = calledCodeBlock.BlockInterface.HasInOuts ? calledCodeBlock.BlockInterface.InOuts.Children : Enumerable.Empty<IFDataMember>();
			IEnumerable<IFDataMember> second2 = calledCodeBlock.BlockInterface.HasInputs ? calledCodeBlock.BlockInterface.Inputs.Children : Enumerable.Empty<IFDataMember>();
			IEnumerable<IFDataMember> second3 = calledCodeBlock.BlockInterface.HasOutputs ? calledCodeBlock.BlockInterface.Outputs.Children : Enumerable.Empty<IFDataMember>();
			return (from t in source.Concat(second).Concat(second2).Concat(second3)
				where t.IsUdt
				select t.Udt).Select(GetUdtNestingDepth).DefaultIfEmpty(0).Max();
		}

		/// <summary>
		/// A UDT without UDT members has depth 1; for example, a UDT holding a UDT that holds only
		/// scalar members has depth 2.
		/// </summary>
		private int GetUdtNestingDepth(IUdt udt)
		{
			return (from t in udt.TypeInterface.Children
				where t.IsUdt
				select t.Udt).Select(GetUdtNestingDepth).DefaultIfEmpty(0).Max() + 1;
		}

		private bool IsFPlainUserBlock(IFBlock block)
		{
			if (block.HasBlockExtension && block.FBlockExtension.Role == FBlockExtensions.BlockMainRole.UserBlock)
			{
				return block.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.User;
			}
			return false;
		}

		private bool IsFPlainUserBlock(IPlainCallable block)
		{
			return IsFPlainUserBlock(block.CalledCodeBlock);
		}

		/// <summary>
		/// FC calls and multi-instance calls increase the counter, and any other call resets it to
		/// 0; for example, main→FC→multi-instance FB→single-instance FB gives 1, 2, 0.
		/// </summary>
		private uint GetNextNestingLevel(IPlainCallable block, uint oldLevel)
		{
			if (block.CalledCodeBlock is IFFunction || block.HasMultiInstance)
			{
				return oldLevel + 1;
			}
			return 0u;
		}

		private IList<IFCodeBlock> GetUpdatedParentsList(IList<IFCodeBlock> parentBlocks, IFCodeBlock newBlock)
		{
			List<IFCodeBlock> updatedParents = new List<IFCodeBlock>(parentBlocks);
			updatedParents.Add(newBlock);
			return updatedParents;
		}

		private IFeedbackEntry CreateMultiInstanceNestingDepthFeedbackEntry(IFCodeBlock parentBlock)
		{
			return FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSection(FeedbackType.Visual, parentBlock, m_SemanticContext.FRuntimegroup), MessageClass.Error, FeedbackMessage.CallChainCheckMultiInstanceAndFcChainNestingDepthExceeded, parentBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(parentBlock), 8.ToString(CultureInfo.InvariantCulture));
		}

		private IFeedbackEntry CreateRecursionFeedbackEntry(IFCodeBlock block)
		{
			return FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSection(FeedbackType.Visual, block, m_SemanticContext.FRuntimegroup), MessageClass.Error, FeedbackMessage.CheckCallChainNoRecursion, block, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(block), block.BlockName);
		}

		private void CreateRecursionFeedbackEntries(IPlainCallable currentBlock, IList<IFCodeBlock> parentBlocks)
		{
			// Reports every block from the first occurrence of the callee to the end of the path;
			// for example, path [Main, A, B] calling A reports A and B.
			int cycleStartIndex = parentBlocks.IndexOf(currentBlock.CalledCodeBlock);
			int lastIndex = parentBlocks.Count - 1;
			for (int i = cycleStartIndex; i <= lastIndex; i++)
			{
				m_Result.Add(CreateRecursionFeedbackEntry(parentBlocks[i]));
			}
		}

		private IFeedbackEntry CreateWarningNestingLevelFeedbackEntry(IFCodeBlock parentBlock)
		{
			return FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSection(FeedbackType.Visual, parentBlock, m_SemanticContext.FRuntimegroup), MessageClass.Warning, FeedbackMessage.CallChainCheckSubblockNestingHint, parentBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(parentBlock), 8.ToString(CultureInfo.InvariantCulture));
		}

		private IFeedbackEntry CreateMaxNestingLevelReachedFeedbackEntry(IFCodeBlock parentBlock)
		{
			return FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSection(FeedbackType.Visual, parentBlock, m_SemanticContext.FRuntimegroup), MessageClass.Error, FeedbackMessage.SubBlockNestingError, parentBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(parentBlock), 21.ToString(CultureInfo.InvariantCulture));
		}
	}
}
