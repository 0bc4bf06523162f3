using System;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.FunctionElements;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	/// <summary>
	/// The Parser Class for a EN-ENO Tab
	/// </summary>
	internal class PlainTabParserHandler : PlainBaseParserHandler
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlainTabParserHandler"/> class.
		/// </summary>
		/// <param name="functionalElementFactory">The functional element factory.</param>
		/// <param name="satelliteElementsHandler">The satellite elements handler.</param>
		/// <param name="functionalSignatureBlFactory">The functional signature business logic factory.</param>
        /// <param name="fNodeInfoFactory">The factory for FNodeInfo</param>
        /// <param name="operandResolverContainer">The top resolver.</param>
		/// <exception cref="System.ArgumentNullException">Is thrown if an input parameter is invalid.</exception>
		public PlainTabParserHandler(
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
			// Only nodes flagged as tabs reach this handler.
			return elem.IsTab;
		}

		/// <summary>
		/// Builds the target function.
		/// </summary>
		/// <param name="elem">The node to handle.</param>
		/// <param name="context">The current building context.</param>
		/// <returns>
		/// <c>True</c> if parsing was done, <c>False</c> if not.
		/// </returns>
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
			if (TryCreateFunctionalElement(context, elem, out functionalElement))
			{
				// The first input is taken as the contact operand. It must exist, because
				// ElementAt throws when there are no inputs.
				IFNode contactOperand = elem.Connections.Inputs.ElementAt(0);
				Variable<IFNode> leftVariable = context.VariablesScope.GetVariableElement(contactOperand);
				// Only elements that substitute another one get the operand's element as their
				// substituted element, and other tab elements skip this step.
				ISubstitute substitute = functionalElement as ISubstitute;
				if (substitute != null)
				{
					// This repeats the lookup for the same node, so rightVariable resolves the
					// same operand as leftVariable.
					Variable<IFNode> rightVariable = context.VariablesScope.GetVariableElement(contactOperand);
					substitute.SubstitutedElement = rightVariable.Element;
				}
				LinkParameterTargets(functionalElement, contactOperand, leftVariable.Element);
				AddChildElementToBlock(context, functionalElement);
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, true);
				// Unlike the other handlers, this one returns false when no element could be
				// created.
				return true;
			}
			return false;
		}

		#endregion
	}
}
