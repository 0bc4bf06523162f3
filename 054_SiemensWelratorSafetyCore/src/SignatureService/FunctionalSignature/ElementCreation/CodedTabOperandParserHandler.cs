/*
 * Handles tab operand instructions. It creates an element, links the element's first input to the
 * element already stored in the variables scope under that input's name, adds the new element to
 * the block, and stores it as a contact operand. The referenced variable must have been put into
 * the shared scope by an earlier instruction in the same block.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability","srd4037:Namespace is missing a summary comment", Justification="Not required for internal classes.")]
    class CodedTabOperandParserHandler : CodedBaseParserHandler
    {
        public CodedTabOperandParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter,string> operandResolverContainer) : base (functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        {}

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            return elem.IsTabOperand;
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
                // ElementAt(0) throws if there are no inputs; any further inputs are ignored.
                IInterfaceParameter inputOperand = elem.Connections.Inputs.ElementAt(0);
                Variable<string> inputVariable= context.VariablesScope.GetVariableElement(inputOperand.Value.CompileIntefaceMember.Name);
                // link the referenced variable to the FE
                //this LinkParameterTargets call must be left here and must not be moved to the end of the block.
                //because the other value(s) of the tab FE must be added before the referenced .
                //see bug PWV-119787
                LinkParameterTargets(fe, inputOperand, inputVariable.Element);
                // The element joins the block only after its link exists, and it is stored as an
                // operand last.
                AddChildElementToBlock(context, fe);
                StoreContactOperand(fe, elem, context);
                return true;
            }
            // When creation fails, false is returned and CodedBlockParser throws.
            return false;
        }
    }
}
