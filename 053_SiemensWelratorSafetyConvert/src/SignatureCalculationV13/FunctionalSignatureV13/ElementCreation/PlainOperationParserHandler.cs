using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	/// <summary>
	/// The plain operation parser handler
	/// </summary>
	internal class PlainOperationParserHandler : PlainBaseParserHandler
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlainOperationParserHandler"/> class.
		/// </summary>
		/// <param name="functionalElementFactory">The functional element factory.</param>
		/// <param name="satelliteElementsHandler">The satellite elements handler.</param>
		/// <param name="functionalSignatureBlFactory">The functional signature business logic factory.</param>
		/// <param name="fNodeInfoFactory">The factory for FNodeInfo</param>
		/// <param name="operandResolverContainer">The top resolver.</param>
		/// <exception cref="System.ArgumentNullException">Is thrown if an input parameter is invalid.</exception>
		public PlainOperationParserHandler(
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
			// A null node is rejected here rather than treated as not handled, so a caller cannot
			// skip it silently.
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}
			// An operation is whatever is not a contact, tab operand, tab or label, so this
			// handler must stay disjoint from the other four or a node could match two handlers.
			return !elem.IsContact && !elem.IsTabOperand && !elem.IsTab && !elem.IsLabel;
		}

		/// <summary>
		/// Builds the target function.
		/// </summary>
		/// <param name="elem">The node to handle.</param>
		/// <param name="context">The current building context.</param>
		/// <returns>
		/// <c>True</c> if parsing should be continued, <c>False</c> if not.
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
			Entities.IFunctionalElement functionalElement;
			// When no element can be created the node is skipped but parsing still continues,
			// since this method always returns true.
			if (TryCreateFunctionalElement(context, elem, out functionalElement))
			{
				// Inputs are resolved before the element is added to the block, so the input
				// elements and any input converters are added ahead of the operation that uses
				// them.
				OperandResolvers.InputResolver.Resolve(context, this, functionalElement, this.FunctionalSignatureBlFactory.GetOperandContext(elem.Inputs, elem));
				AddChildElementToBlock(context, functionalElement);
				// The output context is kept in a local because the local converters it collects
				// during output resolution are inserted only after all operands are resolved.
				IPlainOperandContext outputOperandContext = this.FunctionalSignatureBlFactory.GetOperandContext(elem.Outputs, elem);
				OperandResolvers.OutputResolver.Resolve(context, this, functionalElement, outputOperandContext);
				OperandResolvers.InOutResolver.Resolve(context, this, functionalElement, this.FunctionalSignatureBlFactory.GetOperandContext(elem.InOuts, elem));

				// Converters made while resolving outputs are added after the operation, so each
				// one follows the element whose result it converts.
				InsertLocalConverter(context, outputOperandContext);
				// Registering the element as a variable lets later nodes that use this node's
				// source element as an input find it.
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, true);
			}
			return true;
		}

		/// <summary>
		/// Inserts the local converter to functional element.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="plainOperandContext">The plain operand context.</param>
		private void InsertLocalConverter(IParserContext<IFNode> context, IPlainOperandContext plainOperandContext)
		{
			// The check avoids touching CreatedLocalConverters, whose getter would create an empty
			// list as a side effect.
			if (plainOperandContext.HasCreatedLocalConverters)
			{
				foreach (Variable<IFNode> localConvert in plainOperandContext.CreatedLocalConverters)
				{
					AddChildElementToBlock(context, localConvert.Elements);
				}
			}
		}
		#endregion		
	}
}
