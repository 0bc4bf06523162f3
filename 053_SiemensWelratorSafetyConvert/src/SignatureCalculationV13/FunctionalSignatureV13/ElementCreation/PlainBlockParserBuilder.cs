using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
	/// Parser builder with the details of Plain Source Block parser
	/// </summary>
	internal class PlainBlockParserBuilder : IPlainBlockParserBuilder
	{
		#region Private fields

		/// <summary>
		/// The functional element factory instance
		/// </summary>
		private readonly IFunctionalElementFactory m_FunctionalElementFactory;

		/// <summary>
		/// The satellite elements handler instance
		/// </summary>
		private readonly ISatelliteElementsHandler m_SatelliteElementsHandler;

		/// <summary>
		/// The functional signature business logic factory instance.
		/// </summary>
		private readonly IFunctionalSignatureBlFactory m_BlFactory;

        /// <summary>
        /// The factory for FNodeInfo.
        /// </summary>
        private readonly IFNodeInfoFactory m_FNodeInfoFactory;

        /// <summary>
        /// The plain block parser instance
        /// </summary>
        private IBlockParser m_PlainBlockParser;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlainBlockParserBuilder"/> class.
		/// Function to initialize.
		/// </summary>
		/// <param name="functionalElementFactory">The functional element factory.</param>
		/// <param name="satelliteElementsHandler">The connected element handler.</param>
		/// <param name="blFactory">The bl factory.</param>
        /// <param name="fNodeInfoFactory">The factory for FNodeInfo code normalization.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown if an input parameter is invalid.</exception>
		public PlainBlockParserBuilder(
			IFunctionalElementFactory functionalElementFactory,
			ISatelliteElementsHandler satelliteElementsHandler,
			IFunctionalSignatureBlFactory blFactory,
            IFNodeInfoFactory fNodeInfoFactory)
		{
			// All four dependencies are required, since they are passed unchanged to every handler
			// built here.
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

		#endregion

		#region Methods

		/// <summary>
		/// Gets the block parser.
		/// </summary>
		/// <returns>The block parser</returns>
		public IBlockParser GetPlainBlockParser()
		{
			// The parser is built on first use and cached, so every later call returns the same
			// instance with the same handlers.
			return m_PlainBlockParser ?? (m_PlainBlockParser = new PlainBlockParser(GetPlainParserHandlers()));
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Gets the parser handlers to building a source Block on Plain Layer .
		/// </summary>
		/// <returns>A list with all parser elements</returns>
		private IList<IParserHandler<IFNodeInfo, IFNode>> GetPlainParserHandlers()
		{
			// One resolver container is shared by all handlers, so the input, output and in/out
			// resolvers are single instances per parser.
			IOperandResolverContainer<IFNode, IFNode> operandResolvers = this.GetPlainOperandResolvers();
			return this.GetCommonParserHandlers(operandResolvers);
		}

		/// <summary>
		/// Gets the common parser handlers.
		/// </summary>
		/// <param name="operandResolvers">The operand resolvers.</param>
		/// <returns>A list with all parser elements</returns>
		private IList<IParserHandler<IFNodeInfo, IFNode>> GetCommonParserHandlers(IOperandResolverContainer<IFNode, IFNode> operandResolvers)
		{
			// The order of this list is the order handlers are offered nodes. The flags split
			// nodes so that each matches one handler, and a new handler must keep that split.
			return new List<IParserHandler<IFNodeInfo, IFNode>>
			{
				new PlainContactParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory, m_FNodeInfoFactory, operandResolvers),
				new PlainOperationParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory, m_FNodeInfoFactory, operandResolvers),
				new PlainTabOperandParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory, m_FNodeInfoFactory, operandResolvers),
				new PlainTabParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory, m_FNodeInfoFactory, operandResolvers),
                new PlainLabelParserHandler(m_FunctionalElementFactory, m_SatelliteElementsHandler, m_BlFactory, m_FNodeInfoFactory, operandResolvers)
			};
		}

		/// <summary>
		/// Gets the plain source block GRAPH top resolver.
		/// </summary>
		/// <returns>The operand resolvers</returns>
		private IOperandResolverContainer<IFNode, IFNode> GetPlainOperandResolvers()
		{
			// The arguments are the input, output and in/out resolvers in that order, matching the
			// properties the handlers read.
			return new OperandResolverContainer<IFNode, IFNode>(new PlainInputResolver(), new PlainOutputResolver(), new PlainInOutResolver());
		}
		#endregion
	}
}
