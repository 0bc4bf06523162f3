/*
 * Handles every node that is not a contact, tab operand, tab or label. It creates the functional
 * element and resolves its inputs. It then adds the element to the block and resolves its outputs
 * and in-outs. Next it adds any local converters that output resolution produced, and finally
 * registers the element as a variable. Each resolver gets an operand context built from the node's
 * matching operand list. Only the output context is kept, so converters are inserted from that
 * context alone.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class PlainOperationParserHandler : PlainBaseParserHandler
	{
		public PlainOperationParserHandler(IFunctionalElementFactory functionalElementFactory,
			ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory,
			IFNodeInfoFactory fNodeInfoFactory, IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
			: base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, fNodeInfoFactory,
				operandResolverContainer)
		{
		}

		public override bool CanHandle(IFNodeInfo elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}
			// Catch-all: it is the complement of the other four handlers' conditions.
			return !elem.IsContact && !elem.IsTabOperand && !elem.IsTab && !elem.IsLabel;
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
				// Inputs are resolved before the element is added to the block, while outputs and
				// in-outs are resolved after it.
				OperandResolvers.InputResolver.Resolve(context, this, functionalElement,
					FunctionalSignatureBlFactory.GetOperandContext(elem.Inputs, elem));
				AddChildElementToBlock(context, functionalElement);
				// Held in a local because InsertLocalConverter later reads the converters recorded
				// on this same context.
				IPlainOperandContext operandContext = FunctionalSignatureBlFactory.GetOperandContext(elem.Outputs, elem);
				OperandResolvers.OutputResolver.Resolve(context, this, functionalElement, operandContext);
				OperandResolvers.InOutResolver.Resolve(context, this, functionalElement,
					FunctionalSignatureBlFactory.GetOperandContext(elem.InOuts, elem));
				// Runs after the element has been added, so the converters are placed after the
				// operation in the block.
				InsertLocalConverter(context, operandContext);
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, true);
			}
			// Returns true even when creation fails, unlike the contact, label and tab handlers,
			// which return false.
			return true;
		}

		private void InsertLocalConverter(IParserContext<IFNode> context, IPlainOperandContext plainOperandContext)
		{
			// Does nothing unless output resolution recorded at least one converter; each recorded
			// converter's elements are added in the order they were recorded.
			if (plainOperandContext.HasCreatedLocalConverters)
			{
				foreach (Variable<IFNode> createdLocalConverter in plainOperandContext.CreatedLocalConverters)
				{
					AddChildElementToBlock(context, createdLocalConverter.Elements);
				}
			}
		}
	}
}
