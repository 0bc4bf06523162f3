/*
 * Builds names and feedback locations for semantic-check errors. Fully qualified names come from
 * the injected qualifier factory, and a QualifiersConvert owned by this helper turns the result
 * into a string. There are two ways to get a feedback section for a block usage. If the usage has
 * no node, a block section is wrapped in a network section. If it has a node, the section is read
 * from the semantic context after the context is switched to that node's network for a moment.
 */
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using System;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticCheckHelper:ISemanticCheckHelper
	{
		private readonly IQualifierIdentifierFactory m_QualifierIdentifierFactory;
		private readonly IQualifiersConvert m_QualifiersConvert = new QualifiersConvert();

		public SemanticCheckHelper(IQualifierIdentifierFactory qualifierIdentifierFactory)
		{
			// Fails at construction rather than later, because GetFullQualifiedName depends on
			// this factory.
			if (qualifierIdentifierFactory == null)
				throw new ArgumentNullException(nameof(qualifierIdentifierFactory));
			m_QualifierIdentifierFactory = qualifierIdentifierFactory;
		}
		
		public string GetFullQualifiedName(IFDataMember dataMember)
		{
			// Casts the factory to IUserInterfaceQualifierIdentifierFactory, so a factory that
			// does not implement that interface throws InvalidCastException here.
			return m_QualifiersConvert.Convert(((IUserInterfaceQualifierIdentifierFactory) m_QualifierIdentifierFactory).CreateFullyQualifiedIdentifier(dataMember, false));
		}

		public IFeedbackEntry GetCodeBlockFeedbackSection(ISemanticContext semanticContext,
			IBlockUsages blockUsage)
		{
			// Always reports against the context's current block. The usage node is passed only
			// when HasNode is true, so otherwise the overload falls back to a network section
			// built from the display number.
			return GetCodeBlockFeedbackSection(semanticContext, semanticContext.CurrentFBlock, blockUsage.UsedInBlock,
				blockUsage.NetworkDisplayNumber,
				(blockUsage.HasNode ? blockUsage.Node : null));
		}

		public IFeedbackEntry GetCodeBlockFeedbackSection(ISemanticContext semanticContext, IFBlock erroneousBlock, IFBlock usedInBlock, int networkId,
			IFNode node)
		{
			// The block section is built even when a node is given, but in that case it is not
			// used at all.
			IFeedbackEntry blockSection = FeedbackEntryFactory.CreateBlockSection(FeedbackType.Error, erroneousBlock, semanticContext.FRuntimegroup);
			
			return node != null ? 
				GetCodeBlockFeedbackSectionOfNode(semanticContext, node) : 
				FeedbackEntryFactory.CreateNetworkSection(networkId, usedInBlock, blockSection );
		}

		public IFeedbackEditorDefinition GetFeedbackEditorDefinition(IBlockUsages blockUsage)
		{
			return blockUsage.HasNode ? 
				FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(blockUsage.Node) : 
				FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(blockUsage.UsedInBlock, blockUsage.NetworkDisplayNumber);
		}

		/// <summary>
		/// Changes shared context state. It sets the section type to Network and CurrentNetwork to
		/// the node's net, reads Section, then sets the type to Runtimegroup whatever it was
		/// before. CurrentNetwork stays on the node's net afterwards. Reading Section forces the
		/// network entry, which looks up the Block entry as its parent, so CurrentFBlock must
		/// already have been set on the context.
		/// </summary>
		private IFeedbackEntry GetCodeBlockFeedbackSectionOfNode(ISemanticContext semanticContext, IFNode node)
		{
			semanticContext.SemanticContextSectionType = SemanticContextSectionType.Network;
			semanticContext.CurrentNetwork = node.FNet;
			IFeedbackEntry feedbackEntry = semanticContext.Section;
			semanticContext.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;

			return feedbackEntry;
		}
	}
}
