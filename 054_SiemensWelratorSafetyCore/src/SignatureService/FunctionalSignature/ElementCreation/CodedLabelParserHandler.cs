/*
 * Handles label instructions by creating a functional element for the label, making it the
 * context's current basic block, and adding it as a child. The basic block is switched before the
 * add, so the add already sees the new block.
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
    class CodedLabelParserHandler : CodedBaseParserHandler
    {
        public CodedLabelParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        { }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            return elem.IsLabel;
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
                // Swapping these two calls would run the add before the label's basic block
                // becomes current.
                SetCurrentBasicBlock(context, fe);
                AddChildElementToBlock(context, fe);
                return true;
            }
            // When creation fails, false is returned and CodedBlockParser throws for this label.
            return false;
        }
    }
}
