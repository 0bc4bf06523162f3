/*
 * Handles contact instructions by getting or creating the contact element for the instruction's
 * single parameter and doing nothing more. The negation handler calls the same helper and then
 * sets IsNegated on the result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability", "srd4037:Namespace is missing a summary comment", Justification = "Not required for internal classes.")]
    class CodedStd2FConverterParserHandler : CodedBaseParserHandler
    {
        public CodedStd2FConverterParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        { }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            // Every contact instruction is accepted here, whatever its parameter.
            return elem.IsContact;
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

            // The result is discarded, and Handle reports success whatever the helper did, so
            // contacts never trigger the missing-handler error.
            GetOrCreateContactFeFromSingleParamInstruction(elem, context);
            return true;
        }
    }
}
