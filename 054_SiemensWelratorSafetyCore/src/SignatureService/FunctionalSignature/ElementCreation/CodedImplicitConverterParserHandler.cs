/*
 * Handles convert gates that have exactly one input as implicit converters and gives each one its
 * own functional element. If the output goes to a user pin with a plain location and the
 * instruction is not an in/out output converter, the element is wired as an output converter and
 * is placed in the block between new or looked-up input and output elements. Otherwise it becomes
 * an input converter that is only stored in the VariablesScope under the output's name, so that a
 * later instruction reading that name picks it up. Both paths read and write the shared scope, so
 * instruction order matters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability", "srd4037:Namespace is missing a summary comment", Justification = "Not required for internal classes.")]
    class CodedImplicitConverterParserHandler : CodedBaseParserHandler
    {
        public CodedImplicitConverterParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer) : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        { }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            // Can handle implicit converters
            return elem.GateType == GateType.convert && elem.Connections.Inputs.Count() == 1;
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

            // This returns true even when element creation fails and nothing is added, so
            // CodedBlockParser raises no error for that case.
            InjectImplicitConverter(elem, context);
            return true;
        }

        void InjectImplicitConverter(IFInstructionInfo instruction, IParserContext<string> context)
        {
            IFunctionalElement fe;
            if (TryCreateFunctionalElement(context, instruction, out fe))
            {
                //  In case of an implicit converter, there is only one parameter. This parameter can be in or out 
                // depending on the direction of the chase in which it is used. The opposite parameter is added with 
                // the link coming from / going to the caller.
                IInterfaceParameter outputParameter = instruction.Connections.Outputs.Single();
                // Single throws if there are zero or several parameters; CanHandle guarantees one
                // input, but the outputs are not checked before this point.
                IInterfaceParameter inputParameter = instruction.Connections.Inputs.Single();

                // The chosen path decides whether the converter enters the block now (output) or
                // waits in a variable (input).
                if (NeedsOutputConverter(outputParameter,instruction))
                {
                    InjectOutputConverter(context, inputParameter, fe, outputParameter);
                }
                else
                {
                    InjectInputConverter(context, outputParameter, fe, inputParameter);
                }
            }
        }

        void InjectInputConverter(IParserContext<string> context, IInterfaceParameter outputParam, IFunctionalElement contactFe, IInterfaceParameter inputParam)
        {
            // The converter is registered under the output's name, so a later lookup of that name
            // resolves to this element rather than to a block child.
            Variable<string> outputVariable = context.VariablesScope.AddVariable(outputParam.Value.CompileIntefaceMember.Name, contactFe, false);
            IFunctionalElement input = null;

            // A user pin with a plain location, or a constant, gets a fresh contact element; any
            // other input is a value calculated earlier and is fetched from the scope.
            if (inputParam.Value.HasAssociatedUserPin && (inputParam.Value.AssociatedUserPin.HasPlainLocation || inputParam.Value.ValueType == InterfaceValueType.Constant))
            {
                input = CreateFeForContact(context, inputParam, true);
                // The new input element is put at position 0 of the variable's element list, ahead
                // of what AddVariable stored there.
                outputVariable.AddElement(input, 0);
            }
            else
            {
                // A calculated value is used as input operand
                Variable<string> var;
                // If no variable of that name exists, input stays null and is passed to
                // LinkParameterTargets as null.
                if (context.VariablesScope.TryGetVariableElement(inputParam.Value.CompileIntefaceMember.Name, out var))
                {
                    // Elements of a variable not yet added to the block are carried to the front
                    // of the output variable, so they travel with the converter; elements that
                    // were already added are not copied again.
                    if (!var.IsAdded)
                    { 
                        outputVariable.AddElements(var.Elements, 0);
                    }
                    input = var.Element;
                }
            }

            LinkParameterTargets(contactFe, inputParam, input);
        }
     
        void InjectOutputConverter(IParserContext<string> context, IInterfaceParameter inputParam, IFunctionalElement contactFe, IInterfaceParameter outputParam)
        {
            IFunctionalElement input;
            // This is the same test as in InjectInputConverter: a plain-location pin or a constant
            // gets its own contact element, which is added to the block at once.
            if (inputParam.Value.HasAssociatedUserPin && (inputParam.Value.AssociatedUserPin.HasPlainLocation || inputParam.Value.ValueType == InterfaceValueType.Constant))
            {
                input = CreateFeForContact(context, inputParam, true);
                AddChildElementToBlock(context, input);
            }
            else
            {
                // Unlike the TryGet lookup in the input path, this expects the variable to have
                // been stored by an earlier instruction.
                Variable<string> variable = context.VariablesScope.GetVariableElement(inputParam.Value.CompileIntefaceMember.Name);
                input = variable.Element;

                // When the stored value came from a call parameter, the producing element is also
                // linked through that parameter to the converter.
                if (variable.HasCallParameter)
                {
                    LinkParameterTargets(input, (IInterfaceParameter)variable.CallParameter, contactFe);
                }
            }

            // The block order follows from these steps: the input (if new), then the converter,
            // then the output element, each added after the link that feeds it.
            LinkParameterTargets(contactFe, inputParam, input);

            IFunctionalElement output = CreateFeForContact(context, outputParam, false);
            AddChildElementToBlock(context, contactFe);
            LinkParameterTargets(contactFe, outputParam, output);
            AddChildElementToBlock(context, output);
        }

        bool NeedsOutputConverter(IInterfaceParameter outputParameter,IFInstructionInfo instruction)
        {
            // We need an output converter if a named variable is connected to the output and this variable is not an actual operand parameter
            // (for example, a connector instance).
            return outputParameter.Value.HasAssociatedUserPin && outputParameter.Value.AssociatedUserPin.HasPlainLocation && !instruction.IsInOutOutputConverter;
        }
    }
}
