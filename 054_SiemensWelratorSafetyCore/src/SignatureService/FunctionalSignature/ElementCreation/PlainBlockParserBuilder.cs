/*
 * Builds the plain block parser once and hands out that same instance afterwards. The constructor
 * takes four dependencies and rejects any null one. On the first call to GetPlainBlockParser, one
 * operand resolver container is created and passed, together with those dependencies, to five
 * parser handlers: contact, operation, tab operand, tab and label. All five handlers share the one
 * container.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class PlainBlockParserBuilder : IPlainBlockParserBuilder
	{
		private readonly IFunctionalElementFactory m_FunctionalElementFactory;

		private readonly ISatelliteElementsHandler m_SatelliteElementsHandler;

		private readonly IFunctionalSignatureBlFactory m_BlFactory;

		private readonly IFNodeInfoFactory m_FNodeInfoFactory;

		/// <summary>
		/// Null until the first GetPlainBlockParser call, then kept and returned on every later
		/// call.
		/// </summary>
		private IBlockParser m_PlainBlockParser;

		public PlainBlockParserBuilder(IFunctionalElementFactory functionalElementFactory,
			ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory blFactory,
			IFNodeInfoFactory fNodeInfoFactory)
		{
			if (functionalElementFactory == null)
			{
				throw new ArgumentNullException("functionalElementFactory");
			}
			if (satelliteElementsHandler == null)
			{
				throw new ArgumentNullException("satelliteElementsHandler");
			}
			if (blFactory == null)
			{
				throw new ArgumentNullException("blFactory");
			}
			if (fNodeInfoFactory == null)
			{
				throw new ArgumentNullException("fNodeInfoFactory");
			}
			m_FunctionalElementFactory = functionalElementFactory;
			m_SatelliteElementsHandler = satelliteElementsHandler;
			m_BlFactory = blFactory;
			m_FNodeInfoFactory = fNodeInfoFactory;
		}

		public IBlockParser GetPlainBlockParser()
		{
			return m_PlainBlockParser ??
			       (m_PlainBlockParser = new PlainBlockParser(GetPlainParserHandlers()));
		}

		private IList<IParserHandler<IFNodeInfo, IFNode>> GetPlainParserHandlers()
		{
			IOperandResolverContainer<IFNode, IFNode> plainOperandResolvers = GetPlainOperandResolvers();
			return GetCommonParserHandlers(plainOperandResolvers);
		}

		private IList<IParserHandler<IFNodeInfo, IFNode>> GetCommonParserHandlers(
			IOperandResolverContainer<IFNode, IFNode> operandResolvers)
		{
			// The operation handler accepts any node that is not a contact, tab operand, tab or
			// label, so the other four handlers cover exactly the nodes it rejects.
			return new List<IParserHandler<IFNodeInfo, IFNode>>
			{
				new PlainContactParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory,
					m_FNodeInfoFactory, operandResolvers),
				new PlainOperationParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory,
					m_FNodeInfoFactory, operandResolvers),
				new PlainTabOperandParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory,
					m_FNodeInfoFactory, operandResolvers),
				new PlainTabParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory,
					m_FNodeInfoFactory, operandResolvers),
				new PlainLabelParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory,
					m_FNodeInfoFactory, operandResolvers)
			};
		}

		/// <summary>
		/// Input, output and in-out resolvers in one container; the in-out resolver reuses the
		/// input resolver's logic and differs only in its block interface section.
		/// </summary>
		private IOperandResolverContainer<IFNode, IFNode> GetPlainOperandResolvers()
		{
			return new OperandResolverContainer<IFNode, IFNode>(
				new PlainInputResolver(),
				new PlainOutputResolver(),
				new PlainInOutResolver()
			);
		}
	}
}
