using System;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	/// <summary>
	/// The parser Handler for an Operator on the Fact Layer
	/// </summary>
	internal class PlainTabOperandParserHandler : PlainBaseParserHandler
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlainTabOperandParserHandler"/> class.
		/// </summary>
		/// <param name="functionalElementFactory">The functional element factory.</param>
		/// <param name="satelliteElementsHandler">The satellite elements handler.</param>
		/// <param name="functionalSignatureBlFactory">The functional signature business logic factory.</param>
        /// <param name="fNodeInfoFactory">The factory for FNodeInfo</param>
        /// <param name="operandResolverContainer">The top resolver.</param>
		/// <exception cref="System.ArgumentNullException">Is thrown if an input parameter is invalid.</exception>
		public PlainTabOperandParserHandler(
			IFunctionalElementFactory functionalElementFactory,
			ISatelliteElementsHandler satelliteElementsHandler,
			IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFNodeInfoFactory fNodeInfoFactory,
			IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
			: base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, fNodeInfoFactory, operandResolverContainer)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether this instance [can handle] the specified F node.
		/// </summary>
		/// <param name="elem">The node to check.</param>
		/// <returns>
		///   <c>true</c> if this instance can handle the specified F node; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">Is thrown if an input parameter is invalid.</exception>
		public override bool CanHandle(IFNodeInfo elem)
		{
			// A null node throws instead of returning false.
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}
			// Tab operands are handled only here, and the operation handler excludes them
			// explicitly.
			return elem.IsTabOperand;
		}

		/// <summary>
		/// Builds the target function.
		/// </summary>
		/// <param name="elem">The node to handle.</param>
		/// <param name="context">The current building context.</param>
		/// <returns><c>True</c> if parsing was done, <c>False</c> if not</returns>
		/// <exception cref="System.ArgumentNullException">Is thrown if an input parameter is invalid.</exception>
		public override bool Handle(IFNodeInfo elem, IParserContext<IFNode> context)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			IFunctionalElement functionalElement;
			// A node for which no element can be created is skipped, and true is still returned so
			// parsing continues.
			if (TryCreateFunctionalElement(context, elem, out functionalElement))
			{
				// Only the first input connection is used, and it must exist: ElementAt throws on
				// an empty sequence.
				IFNode operandFNode = elem.Connections.Inputs.ElementAt(0);
				// The operand must already be registered as a variable, so its node has to be
				// parsed before this one.
				Variable<IFNode> leftVariable = context.VariablesScope.GetVariableElement(operandFNode);
				// The tab operand is linked directly to the operand's element, with no converter
				// check as in the input resolver.
				LinkParameterTargets(functionalElement, operandFNode, leftVariable.Element);
				AddChildElementToBlock(context, functionalElement);
				// Registering this element lets downstream nodes resolve the tab operand as their
				// input.
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, true);
			}
			return true;
		}

		#endregion
	}
}
