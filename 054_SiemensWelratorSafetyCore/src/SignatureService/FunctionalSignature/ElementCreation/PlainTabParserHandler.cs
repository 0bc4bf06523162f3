/*
 * Handles tab nodes in the same steps as the tab operand handler, with one addition. When the
 * created element implements ISubstitute, its SubstitutedElement is set to the element of the
 * variable registered for the first input connection. Linking, adding to the block and registering
 * happen after that substitution. Unlike the tab operand handler, it returns false when creation
 * fails.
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
	internal class PlainTabParserHandler : PlainBaseParserHandler
	{
		public PlainTabParserHandler(IFunctionalElementFactory functionalElementFactory,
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
			return elem.IsTab;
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
				// Only the first input connection is read; a tab with no inputs throws
				// ArgumentOutOfRangeException from ElementAt.
				IFNode iFNode = elem.Connections.Inputs.ElementAt(0);
				Variable<IFNode> variableElement = context.VariablesScope.GetVariableElement(iFNode);
				// Substitution applies only to elements that implement ISubstitute; any other
				// element is just linked.
				ISubstitute substitute = functionalElement as ISubstitute;
				if (substitute != null)
				{
					Variable<IFNode> variableElement2 = context.VariablesScope.GetVariableElement(iFNode);
					substitute.SubstitutedElement = variableElement2.Element;
				}
				// The parameter targets are linked to the same input node's variable element that
				// the substitution used.
				LinkParameterTargets(functionalElement, iFNode, variableElement.Element);
				AddChildElementToBlock(context, functionalElement);
				context.VariablesScope.AddVariable(elem.SourceElement, functionalElement, true);
				return true;
			}
			return false;
		}
	}
}
