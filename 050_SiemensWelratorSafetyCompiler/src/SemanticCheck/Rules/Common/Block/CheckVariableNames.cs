/*
 * Walks the OUTPUT, IN_OUT, IN, STAT and TEMP interface sections of the current F-block,
 * descending into struct members, and reports a failure for each member whose own name exceeds 126
 * characters and for each whose name equals a reserved coded-interface name. Check sets the shared
 * fields that CheckNames reads, so CheckNames relies on Check having run first.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
	/// <summary>
	/// Find variables whose fully qualified identifier is too long (ILSF-529)
	/// </summary>
	internal class CheckVariableNames : ISemanticRule
	{
		private ISemanticContext m_Context;
		/// <summary>
		/// This list order sets the order in which sections, and so their feedback entries, are
		/// visited.
		/// </summary>
		private readonly List<Section> m_ParameterNameCheckSections = new List<Section>
		{
			Section.OUTPUT,
			Section.IN_OUT,
			Section.IN,
			Section.STAT,
			Section.TEMP
		};
		private IFBlock m_FBlockToCheck;

		private List<IFeedbackEntry> m_Result;
		private readonly IUserQualifierHelper m_UserQualifierHelper;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="userQualifierHelper"> The user qualifier helper.</param>
		public CheckVariableNames(IUserQualifierHelper userQualifierHelper)
		{
			m_UserQualifierHelper = userQualifierHelper;
		}

		#region Implementation of ISemanticRule

		public List<IFeedbackEntry> Check(ISemanticContext context)
		{
			if (context.CurrentFBlock == null)
			{
				throw new System.ArgumentException("context.CurrentFBlock must not be null!");
			}
			// A new list per call keeps entries from earlier checks out of this result.
			m_Result = new List<IFeedbackEntry>();
			m_Context = context;
			m_FBlockToCheck = context.CurrentFBlock;

			IEnumerable<IInterfaceSection> sections = GetInterfaceSections(m_ParameterNameCheckSections, m_FBlockToCheck.BlockInterface);

			foreach (IInterfaceSection interfaceSection in sections)
			{
				CheckNames(interfaceSection.Children);
			}

			return m_Result;
		}

		private IEnumerable<IInterfaceSection> GetInterfaceSections(IEnumerable<Section> sections, IBlockInterface blockInterface)
		{
			// Sections the interface lacks are skipped instead of being requested.
			return sections.Where((Section t) => blockInterface.HasSection(t)).Select((Section t) => blockInterface.GetInterfaceSection(t));
		}

		private void CheckNames(IEnumerable<IFDataMember> section)
		{
			foreach (IFDataMember dataMember in section)
			{
				// A 127-character name is reported and a 126-character one is not; the message
				// shows the fully qualified identifier, but only the member's own name is
				// measured.
				if (dataMember.Name.Length > 126)
				{
					IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Failure, FeedbackMessage.F_VARIABLE_NAMES_TOO_LONG,
						m_FBlockToCheck, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(dataMember.Block),
						m_UserQualifierHelper.CreateFullyQualifiedIdentifier(dataMember, false));
					m_Result.Add(feedbackEntry);
				}
				// Children are checked before the reserved-name test of their parent struct, so
				// their entries come first.
				if (dataMember.AreYouA(DataMemberContext.STRUCT))
				{
					CheckNames(dataMember.Children);
				}
				// An exact, case-sensitive match against each reserved name.
				if (ReservedCodedInterfaceNames.GetValues().Any(x => x == dataMember.Name))
				{
					IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
						m_Context.Section,
						MessageClass.Failure,
						FeedbackMessage.F_VARIABLE_NAME_RESERVED,
						m_FBlockToCheck,
						FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(dataMember.Block),
						m_UserQualifierHelper.CreateFullyQualifiedIdentifier(dataMember, false));
					m_Result.Add(feedbackEntry);
				}
			}
		}

		#endregion

	}
}
