/*
 * Handles contact nodes. It creates a functional element for the node and registers it in the
 * variables scope under the node's source element, so later nodes can look it up. It does not add
 * the element to the block. It passes false as the last argument to AddVariable, where the
 * operation, tab and tab-operand handlers pass true.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class PlainContactParserHandler : PlainBaseParserHandler
	{
		public PlainContactParserHandler(IFunctionalElementFactory functionalElementFactory,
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
			// Accepts only contacts; a null node throws rather than returning false.
			return elem.IsContact;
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
			// When creation fails nothing is registered and false is returned.
			if (TryCreateFunctionalElement(context, elem, out functionalElement))
			{
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, false);
				return true;
			}
			return false;
		}
	}
}
