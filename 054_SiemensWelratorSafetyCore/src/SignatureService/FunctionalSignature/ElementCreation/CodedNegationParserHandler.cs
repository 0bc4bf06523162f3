/*
 * Handles not gates by marking the contact element for the gate's single parameter as negated,
 * instead of adding a separate element for the gate.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability", "srd4037:Namespace is missing a summary comment", Justification = "Not required for internal classes.")]
    class CodedNegationParserHandler : CodedBaseParserHandler
    {
        public CodedNegationParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        {
        }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            // These are the gates that CodedBlockParser exempts from the missing-handler error, so
            // with this handler registered a not gate is still processed.
            return elem.GateType == GateType.not;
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

            // The returned element is changed in place, and Handle always reports success, so a
            // not gate never triggers the missing-handler error.
            GetOrCreateContactFeFromSingleParamInstruction(elem, context).IsNegated = true;

            return true;
        }
    }
}
