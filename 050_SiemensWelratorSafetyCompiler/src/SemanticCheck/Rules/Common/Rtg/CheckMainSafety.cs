/*
 * Reports an error when another runtime group of the same failsafe program uses the same main
 * safety block as the current one. The current group gets one entry for each such other group.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Rtg
{
	internal class CheckMainSafety : ISemanticRule
	{
		public List<IFeedbackEntry> Check(ISemanticContext context)
		{
			List<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();
			IFRuntimegroup runtimegroup = context.CurrentPlainTree.Runtimegroup;
			foreach (IFRuntimegroup runtimegroup2 in context.CurrentCpu.FailsafeProgram.Runtimegroups)
			{
				// == on these interface types compares references, so only the same block object
				// counts as a duplicate.
				if (runtimegroup2 != runtimegroup && runtimegroup.MainBlocks.MainSafetyBlock == runtimegroup2.MainBlocks.MainSafetyBlock)
				{
					IFeedbackEntry item = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, Siemens.Automation.CommonServices.MessageClass.Error, Siemens.Welrator.Safety.Interface.FeedbackMessage.MainSafetyBlockDuplicated, context.CurrentPlainTree.Runtimegroup, FeedbackEditorDefinitionFactory.CreateSAEDefinition(context.CurrentPlainTree.Runtimegroup));
					feedbackEntries.Add(item);
				}
			}
			return feedbackEntries;
		}
	}
}
