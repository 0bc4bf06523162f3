/*
 * Handles label nodes. The created element first becomes the context's current basic block and is
 * then added to the block as a child. Unlike the contact, operation and tab handlers, it never
 * registers the label in the variables scope, and it resolves no operands.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class PlainLabelParserHandler : PlainBaseParserHandler
	{
		public PlainLabelParserHandler(IFunctionalElementFactory functionalElementFactory,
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
			return elem.IsLabel;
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
				// The label is made the current basic block before it is added, so the add happens
				// with the label already current.
				SetCurrentBasicBlock(context, functionalElement);
				AddChildElementToBlock(context, functionalElement);
				return true;
			}
			// Creation failure leaves the current basic block unchanged and returns false.
			return false;
		}
	}
}
