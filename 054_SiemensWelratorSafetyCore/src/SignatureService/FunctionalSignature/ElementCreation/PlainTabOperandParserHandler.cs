/*
 * Handles tab operand nodes. It creates the element and finds the variable registered for the
 * node's first input connection. It then links the element's parameter targets to that variable's
 * element, adds the element to the block and registers it as a variable. The input's variable must
 * already be in the scope when this node is handled.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class PlainTabOperandParserHandler : PlainBaseParserHandler
	{
		public PlainTabOperandParserHandler(IFunctionalElementFactory functionalElementFactory,
			ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory,
			IFNodeInfoFactory fNodeInfoFactory, IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
			: base(
				functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, fNodeInfoFactory,
				operandResolverContainer)
		{
		}

		public override bool CanHandle(IFNodeInfo elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}
			return elem.IsTabOperand;
		}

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
				// Only the first input connection is used; a node with no inputs makes ElementAt
				// throw ArgumentOutOfRangeException.
				IFNode iFNode = elem.Connections.Inputs.ElementAt(0);
				Variable<IFNode> variableElement = context.VariablesScope.GetVariableElement(iFNode);
				LinkParameterTargets(functionalElement, iFNode, variableElement.Element);
				AddChildElementToBlock(context, functionalElement);
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, true);
			}
			// Returns true even when creation fails, so a failed tab operand still counts as
			// handled.
			return true;
		}
	}
}
