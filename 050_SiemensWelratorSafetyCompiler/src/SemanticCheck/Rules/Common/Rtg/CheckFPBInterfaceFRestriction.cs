/*
 * Reports an error when the runtime group's main safety block has parameters outside its input
 * section, and adds at most one entry per call. An FC is flagged only when an output, in-out or
 * return member has a non-Void type, so a Void return value is allowed. Any other block type is
 * flagged when one of these sections has any member at all.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Rtg
{
	internal class CheckFPBInterfaceFRestriction : ISemanticRule
	{
		/// <summary>
		/// An iterator, so each use enumerates the three sections again from the start.
		/// </summary>
		private IEnumerable<Section> ForbiddenParameterSections
		{
			get
			{
				yield return Section.Output;
				yield return Section.InOut;
				yield return Section.Return;
			}
		}

		public List<IFeedbackEntry> Check(ISemanticContext context)
		{
			List<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();
			bool hasForbiddenParameters;
			IFRuntimegroup runtimegroup = context.CurrentPlainTree.Runtimegroup;
			IFBlock mainSafetyBlock = runtimegroup.MainBlocks.MainSafetyBlock;
			hasForbiddenParameters = mainSafetyBlock.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC ? HasFcForbiddenParameters(mainSafetyBlock) : HasFbForbiddenParameters(mainSafetyBlock);
			if (hasForbiddenParameters)
			{
				IFeedbackEntry item = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSection(FeedbackType.Visual, mainSafetyBlock, runtimegroup), MessageClass.Error, FeedbackMessage.FPBFShallHaveOnlyInputParameters, mainSafetyBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(mainSafetyBlock));
				feedbackEntries.Add(item);
			}
			return feedbackEntries;
		}

		private bool HasFcForbiddenParameters(IFBlock fcBlock)
		{
			foreach (IInterfaceSection interfaceSection in GetInterfaceSections(ForbiddenParameterSections, fcBlock.BlockInterface))
			{
				foreach (IFDataMember child in interfaceSection.Children)
				{
					// A Void return member is skipped here, so an FC with a Void return value and
					// no other outputs or in-outs passes.
					if (((IInterfaceMember)child).TypeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Void)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Skips sections the interface does not have, so GetInterfaceSection is called only for
		/// sections that exist.
		/// </summary>
		internal IEnumerable<IInterfaceSection> GetInterfaceSections(IEnumerable<Section> sections, IBlockInterface blockInterface)
		{
			return from t in sections
				where ((IInterface)blockInterface).HasSection(t)
				select ((IInterface)blockInterface).GetInterfaceSection(t);
		}

		private bool HasFbForbiddenParameters(IFBlock fbBlock)
		{
			return (from t in ForbiddenParameterSections
				where ((IInterface)fbBlock.BlockInterface).HasSection(t)
				select ((IInterface)fbBlock.BlockInterface).GetInterfaceSection(t)).Any((IInterfaceSection t) => t.Children.Any());
		}
	}
}
