/*
 * Handles masked instructions whose underlying gate is rlo, that have an operand and no outputs.
 * Handle creates one functional element, resolves its inputs, stores the element in the variables
 * scope as a contact operand, and then adds it to the block. A later instruction can find the
 * value through the shared scope even though nothing is wired to an output here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability", "srd4037:Namespace is missing a summary comment", Justification = "Not required for internal classes.")]
    class CodedSingleInputLogicParserHandler : CodedBaseParserHandler
    {
        public CodedSingleInputLogicParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        { }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            // All three conditions must hold: a masked element with an rlo gate underneath, no
            // outputs on the element, and an operand present.
            return elem is IMaskedSourceElement && ((IMaskedSourceElement)elem).UnderlyingGateType == PlcLanguages.BlockLogic.FLDiagram.GateType.rlo 
                    && !elem.Outputs.Any() && elem.HasOperand;
        }

        public override bool Handle(IFInstructionInfo elem, IParserContext<string> context)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            IFunctionalElement fe;
            if (TryCreateFunctionalElement(context, elem, out fe))
            {
                // Resolve input parameters
                OperandResolvers.InputResolver.Resolve(context, this, fe, FunctionalSignatureBlFactory.GetOperandContext(elem.Connections.Inputs));
                // Save input into variable
                StoreContactOperand(fe, elem, context);
                AddChildElementToBlock(context, fe);
                return true;
            }
            // When creation fails, false is returned and CodedBlockParser throws, since rlo is not
            // the exempt not gate.
            return false;
        }
    }
}
