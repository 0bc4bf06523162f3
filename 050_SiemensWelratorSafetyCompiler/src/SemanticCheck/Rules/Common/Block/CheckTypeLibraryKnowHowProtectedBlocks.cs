using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.Interfaces;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
	/// <summary>
	/// "Verwendung von Typenbibliotheks-KnowHow-Geschützten-Blöcken in Abhängigkeit von Typenbibliothek unterbinden" TP-11873 #14
	///
	/// An F-Call may only be compiled validly if none of the called blocks is KnowHow-protected while using a type library.
	/// -> TLs can not be altered, so changes made by an F-Compile would _always_ lead to a build error by the next F-Compile.
	///
	/// This may be the case, when the call hierarchy references another block, which may be either F-Blockself or another
	/// safety-related block.
	/// </summary>
	internal class CheckTypeLibraryKnowHowProtectedBlocks : ISemanticRule
	{
		#region Implementation of ISemanticRule

		public List<IFeedbackEntry> Check(ISemanticContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			var result = new List<IFeedbackEntry>();

			IPlainSourceBlockContent content = context.GetKopFupContent(context.CurrentFBlock);
			// The rule applies only when the checked block is itself know-how protected and
			// connected to a type library; otherwise it returns an empty list.
			if (content.FPlainSourceBlock.IsPlainCodeBlockUserKnowHowProtected)
			{
				if (content.FPlainSourceBlock.GetFBlock<IFCodeBlock>().TypeLibraryConnection.IsConnected)
				{
					var badBlocks = new List<IFCodeBlock>();
					// One set is shared across all top-level callables, so a block reached by
					// several call paths is visited and reported at most once, and call cycles
					// terminate.
					ISet<IFCodeBlock> seenBlocks = new HashSet<IFCodeBlock>();
					foreach (IPlainCallable callable in content.Callables)
					{
						badBlocks.AddRange(GetBlocksWhichAreNotUserKnowHowProtectedDeep(callable, context, seenBlocks));
					}

					// All offending blocks go into a single error entry rather than one entry per
					// block.
					if (badBlocks.Any())
					{
						// Joins the offending block names with commas and no spaces, e.g. blocks A
						// and B give "A,B".
						string callablesList = badBlocks.Aggregate(string.Empty, (string s, IFCodeBlock b) => string.IsNullOrEmpty(s)
							? b.BlockName : s + "," + b.BlockName);

						IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSection(
							FeedbackType.CompilationError, content.FPlainSourceBlock.FBlock, content.FRuntimegroup),
							MessageClass.Failure, FeedbackMessage.DF_BLOCK_CALLS_USER_KNOW_HOW_PROTECTED_BLOCK,
							context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
							content.FPlainSourceBlock.FBlock), context.CurrentFBlock.Name, callablesList);

						result.Add(feedbackEntry);
					}
				}
			}

			return result;
		}

		private IEnumerable<IFCodeBlock> GetBlocksWhichAreNotUserKnowHowProtectedDeep(IPlainCallable currentCallable,
			ISemanticContext context, ISet<IFCodeBlock> seenBlocks)
		{
			IFCodeBlock calledBlock = currentCallable.CalledCodeBlock;

			// Marking the block seen before recursing is what stops recursion on cyclic or
			// repeated calls.
			if (seenBlocks.Contains(calledBlock)) yield break;
			seenBlocks.Add(calledBlock);

			// Only user-created F-blocks are inspected; system or non-F callees are neither
			// reported nor descended into.
			if (IsFPlainUserBlock(calledBlock))
			{
				if (!calledBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected)
				{
					// An unprotected block is reported, yet its own callees are still searched
					// below, so protected and unprotected user blocks alike are traversed.
					yield return calledBlock;
				}

				IPlainSourceBlockContent calledContent = context.GetKopFupContent(calledBlock);

				foreach (IPlainCallable innerFBlockCallable in calledContent.Callables)
				{
					foreach (IFCodeBlock block in
						GetBlocksWhichAreNotUserKnowHowProtectedDeep(innerFBlockCallable, context, seenBlocks))
					{
						yield return block;
					}
				}
			}
		}

		private bool IsFPlainUserBlock(IFCodeBlock fBlock)
		{
			// HasBlockExtension is checked first because FBlockExtension is read only when it
			// exists.
			return fBlock.HasBlockExtension && fBlock.FBlockExtension.Role == BlockMainRole.F_BLOCK &&
				fBlock.FBlockExtension.Origin == BlockOrigin.USER;
		}
		#endregion
	}
}
