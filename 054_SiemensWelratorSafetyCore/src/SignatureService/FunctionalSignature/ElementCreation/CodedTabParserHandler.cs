/*
 * Handles tab instructions. It creates an element, registers it in the variables scope under the
 * first output's name, and adds it to the block. When the element is an ISubstitute, it points
 * SubstitutedElement at the element stored for the first input. Only the substitute case reports
 * success; otherwise the variable and child have already been added, but false is returned, so
 * CodedBlockParser throws.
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
    class CodedTabParserHandler : CodedBaseParserHandler
    {
        public CodedTabParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        {}

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            return elem.IsTab;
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
                IInterfaceParameter output = elem.Connections.Outputs.ElementAt(0);
                // The output name is registered before the add, so later instructions, such as a
                // tab operand, can look this element up.
                context.VariablesScope.AddVariable(output.Value.CompileIntefaceMember.Name, fe, false);
                AddChildElementToBlock(context, fe);
                // Non-substitute elements skip the input lookup altogether.
                ISubstitute substitute = fe as ISubstitute;
                if (substitute != null)
                {
                    IInterfaceParameter input = elem.Connections.Inputs.ElementAt(0);
                    // The input variable is expected to exist already in the shared scope.
                    Variable<string> inputVariable = context.VariablesScope.GetVariableElement(input.Value.CompileIntefaceMember.Name);
                    substitute.SubstitutedElement = inputVariable.Element;
                    return true;
                }
            }
            // Reached both when creation fails and when the element is not a substitute; in the
            // second case the scope and block have already been changed.
            return false;
        }
    }
}
