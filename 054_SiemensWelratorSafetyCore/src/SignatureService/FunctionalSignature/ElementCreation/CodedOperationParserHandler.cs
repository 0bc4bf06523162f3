/*
 * Generic handler for any instruction that IsOperation accepts: it creates one functional element,
 * resolves its inputs, adds it to the current block, then resolves outputs and finally in/out
 * parameters. Each resolver receives this handler, so the resolvers can work through the
 * base-class helpers. Because CPU communication block calls also pass IsOperation, this handler
 * captures them unless the more specific handler is tried first.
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
    class CodedOperationParserHandler : CodedBaseParserHandler
    {
        public CodedOperationParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        { }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            // This is the broad check that the CPU communication handler narrows with extra
            // conditions.
            return IsOperation(elem);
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

            // Inputs are resolved before the element is in the block; outputs and in/outs are
            // resolved after it, in that order.
            IFunctionalElement fe;
            //Create FE for function
            if (TryCreateFunctionalElement(context, elem, out fe))
            {
                // Resolve input parameters
                OperandResolvers.InputResolver.Resolve(context, this, fe, FunctionalSignatureBlFactory.GetOperandContext(elem.Connections.Inputs));

                // add element to sgnat
                AddChildElementToBlock(context, fe);

                // Resolve output parameters
                OperandResolvers.OutputResolver.Resolve(context, this, fe, FunctionalSignatureBlFactory.GetOperandContext(elem.Connections.Outputs));

                // Resolve in/out parameters
                OperandResolvers.InOutResolver.Resolve(context, this, fe, FunctionalSignatureBlFactory.GetOperandContext(elem.Connections.InOuts));

                return true;
            }
            // When creation fails, false is returned and CodedBlockParser throws for the
            // instruction.
            return false;
        }
    }
}
