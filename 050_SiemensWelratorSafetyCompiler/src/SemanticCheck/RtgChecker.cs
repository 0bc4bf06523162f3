using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.CompilerPipeline.Abstractions.MsIf;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	/// <summary>
	// Perform the semantic checks on an runtime groups subtree.
	//  </summary>
	internal class RtgChecker : BaseChecker, ISemanticChecker
	{
		/// <summary>
		/// Checks every non-referenced code block of the group. Both checkers are created once per
		/// group checker and reused for each block, with the context retargeted before each call.
		/// </summary>
		private readonly ISemanticChecker m_BlockChecker;
		private readonly ISemanticChecker m_DataBlockChecker;

		/// <summary>
		/// Initializes a new instance of the <see cref="RtgChecker"/> class.
		/// </summary>
		/// <param name="semanticRuleFactory">The semantic rule factory.</param>
		/// <param name="semanticCheckerFactory">The semantic checker factory.</param>
		internal RtgChecker(Interface.FOM.IFCpu cpu,
							  ISemanticRuleFactory semanticRuleFactory,
							  ISemanticCheckerFactory semanticCheckerFactory)
		{
			SetRules(semanticRuleFactory.GetRtgSemanticRules());

			m_BlockChecker = semanticCheckerFactory.CreateBlockChecker(cpu);
			m_DataBlockChecker = semanticCheckerFactory.CreateDataBlockChecker();
		}

		/// <inheritdoc/>
		[SuppressMessage("Minor Code Smell", "S1481:Unused local variables should be removed", Justification = "To evtalin sub node, the object must be requested.")]
		protected override void PreCheck(Siemens.Welrator.Safety.Compiler.SemanticCheck.ISemanticContext context)
		{
			// Marks the context as a runtime group section before the group's rules run.
			context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;

			var section = context.Section;
		}

		/// <inheritdoc/>
		protected override void PostCheck(Siemens.Welrator.Safety.Compiler.SemanticCheck.ISemanticContext context)
		{
			// Child blocks are checked only after the group's own rules, so their findings follow
			// the group findings in the result.
			var feedbackCheckResult = CheckChildren(context);

			SumResult.AddRange(feedbackCheckResult);
		}

		private IEnumerable<IFeedbackEntry> CheckChildren(Siemens.Welrator.Safety.Compiler.SemanticCheck.ISemanticContext context)
		{
			// Every child check reads from this runtime group, so a missing group is rejected
			// before any block is visited.
			if (context.CurrentPlainTree.Runtimegroup == null)
			{
				throw new ArgumentException("context.CurrentRuntimegroupTree.Runtimegroup must not be null.");
			}

			var feedbackEntries = new List<IFeedbackEntry>();

			// Check all blocks of this runtime group
			foreach (var plainSourceBlock in context.CurrentPlainTree.GetAllCodeBlocks())
			{
				var codeBlock = plainSourceBlock.FPlainSourceBlock.FBlock;
				// do not eheck referenced blocks, because there are already checked by the family where they were built
				if ( codeBlock.FBlockExtension.Origin != Interface.FOM.FBlockExtensions.BlockOrigin.Referenced )
				{
					// The shared context is retargeted to each block in turn. Each child checker
					// must finish with it before the next assignment.
					context.CurrentFBlock = codeBlock;

					// Set again before each child check, since a child checker may change the
					// section type while it runs.
					context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;
					feedbackEntries.AddRange(m_BlockChecker.Check(context));
				}
			}

			// Check all instance data blocks of this runtime group
			foreach (var instanceDb in context.CurrentPlainTree.GetAllInstanceDbs())
			{
				// Instance and shared data blocks get no origin filter, so referenced data blocks
				// are checked here as well.
				context.CurrentFBlock = instanceDb.FBlockExtension.FBlock;

				context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;
				feedbackEntries.AddRange(m_DataBlockChecker.Check(context));
			}

			// Check all shared data blocks of this runtime group
			foreach (var sharedDb in context.CurrentPlainTree.GetAllSharedDbs())
			{
				context.CurrentFBlock = sharedDb.FBlockExtension.FBlock;

				context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;
				feedbackEntries.AddRange(m_DataBlockChecker.Check(context));
			}

			return feedbackEntries;
		}
	}
}
