/*
 * Turns the interface parameters of one instruction into functional elements and links them to
 * that instruction's operation element. Resolve hands each operand to ResolveSingleParameter, and
 * each subclass picks one of three paths for that parameter. It can create a contact element and
 * add it to the block, or reuse a variable found in parserContext.VariablesScope. For an output,
 * it can instead register the operation as a variable under the compile interface member name.
 * Input and in/out lookups use that same name, so an output registered for one instruction is what
 * a later instruction's input finds. Every link is written to the ParameterTargets map in the
 * operation's source data.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal abstract class BaseCodedOperandResolver : IOperandResolver<IInterfaceParameter, string>
    {
        /// <summary>
        /// A null operandContext throws ArgumentNullException. A non-null parserHandler that does
        /// not implement ICodedParserHandlerActions throws InvalidCastException at the cast inside
        /// the loop.
        /// </summary>
        public void Resolve(IParserContext<string> parserContext, IParserHandlerActions parserHandler, IFunctionalElement functionalElement, IOperandContext<IInterfaceParameter> operandContext)
        {
            if (operandContext == null)
            {
                throw new ArgumentNullException("operandContext");
            }

            // Operands are resolved in sequence order; an empty sequence adds and links nothing.
            foreach (IInterfaceParameter inputParam in operandContext.Operands)
            {
                ResolveSingleParameter(parserContext, (ICodedParserHandlerActions)parserHandler, functionalElement, inputParam);
            }
        }

        /// <summary>
        /// Subclasses decide what to create or link for one parameter; parameters that match none
        /// of their conditions are skipped without error.
        /// </summary>
        protected abstract void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter param);

        /// <summary>
        /// The contact is added to the block before the link is written. isInput is passed straight
        /// to CreateFeForContact.
        /// </summary>
        protected void AddChildElementBasedOnContact(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter param, bool isInput)
        {
            IFunctionalElement contactFe = parserHandler.CreateFeForContact(parserContext, param, isInput);
            parserHandler.AddChildElementToBlock(parserContext, contactFe);
            LinkParameterTargets(operationFe, param, contactFe);
        }

        /// <summary>
        /// Writes through the indexer, so a second link for the same parameter replaces the first.
        /// operationFe must be an AttributedBaseFunctionalElement&lt;IFInstructionInfo&gt;, or the
        /// cast throws.
        /// </summary>
        protected void LinkParameterTargets(IFunctionalElement operationFe, IInterfaceParameter param, IFunctionalElement contactFe)
        {
            ((AttributedBaseFunctionalElement<IFInstructionInfo>)operationFe).SourceData.ParameterTargets[param] = contactFe;
        }

        /// <summary>
        /// If no variable is found under the member name, nothing is added or linked. If one is
        /// found, elements not yet added go to the block first, and the link points at
        /// varElement.Element either way.
        /// </summary>
        protected void AddElementBasedOnVariable(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter inputParam)
        {
            Variable<string> varElement;

            if (parserContext.VariablesScope.TryGetVariableElement(inputParam.Value.CompileIntefaceMember.Name, out varElement))
            {
                if (!varElement.IsAdded)
                {
                    parserHandler.AddChildElementToBlock(parserContext, varElement.Elements);
                }

                LinkParameterTargets(operationFe, inputParam, varElement.Element);
            }
        }
    }

    internal class CodedInOutResolver : BaseCodedOperandResolver
    {
        /// <summary>
        /// Parameters without a value are ignored. A plain-located user pin takes priority, and the
        /// return stops the variable path from also running.
        /// </summary>
        protected override void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter inputParam)
        {
            if (inputParam.HasValue)
            {
                if (inputParam.Value.HasAssociatedUserPin && inputParam.Value.AssociatedUserPin.HasPlainLocation)
                {
                    AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, inputParam, false);
                    return;
                }

                // VST_ANY values get neither a contact nor a variable link.
                if (inputParam.Value.ValueType != InterfaceValueType.VST_ANY)
                {
                    Variable<string> varContact;

                    if (parserContext.VariablesScope.TryGetVariableElement(inputParam.Value.CompileIntefaceMember.Name, out varContact))
                    {
                        if (!varContact.IsAdded)
                        {
                            // This runs only while the variable is not yet added: its input
                            // elements are replaced by in/out contacts before the elements go to
                            // the block. An already added variable is only linked.
                            TransformInputToInOutContact(parserContext, parserHandler, varContact);
                            parserHandler.AddChildElementToBlock(parserContext, varContact.Elements);
                        }
                        
                        LinkParameterTargets(operationFe, inputParam, varContact.Element);
                    }
                }
            }
        }

        /// <summary>
        /// Walks varContact.Elements in order. Each InputLocal, InputRef or DBReadAccess element is
        /// swapped in the variable for a new contact built from its source element with isInput
        /// false. Later elements then have a target that pointed at the old element redirected to
        /// that contact. Example: [InputLocal A, operation B with parameter p targeting A] becomes
        /// [contact C, B] with p targeting C.
        /// </summary>
        protected void TransformInputToInOutContact(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, Variable<string> varContact)
        {
            IFunctionalElement inOutContactFe = null;
            IFunctionalElement oldFunctionalElement = null;

            foreach (IFunctionalElement variableElement in varContact.Elements)
            {
                if (variableElement.FEType == FunctionalElementType.InputLocal ||
                    variableElement.FEType == FunctionalElementType.InputRef ||
                    variableElement.FEType == FunctionalElementType.DBReadAccess)
                {
                    oldFunctionalElement = variableElement;
                    // The element must be an AttributedBaseFunctionalElement<IFParameterInfo> so
                    // its SourceElement can be read, otherwise the cast throws.
                    inOutContactFe = parserHandler.CreateFeForContact(
                        parserContext,
                        ((AttributedBaseFunctionalElement<IFParameterInfo>)variableElement).SourceData.SourceElement,
                        false);
                    
                    //Replace element using the same instance of the Variable class
                    varContact.ExchangeElement(variableElement, inOutContactFe);
                }
                else if (inOutContactFe != null)
                {
                    // Only the first pair whose target is the old element is found. Here the
                    // element must be an AttributedBaseFunctionalElement<IFInstructionInfo>.
                    KeyValuePair<IInterfaceParameter, IFunctionalElement> kvp =
                        ((AttributedBaseFunctionalElement<IFInstructionInfo>)variableElement).SourceData.ParameterTargets.FirstOrDefault(t => t.Value == oldFunctionalElement);

                    // FirstOrDefault returns the default pair when nothing matches, so comparing
                    // with default skips elements that never referenced the replaced one.
                    if (!kvp.Equals(default(KeyValuePair<IInterfaceParameter, IFunctionalElement>)))
                    {
                        //Replace source in list of elements
                        LinkParameterTargets(variableElement, kvp.Key, inOutContactFe);
                    }
                }
            }
        }
    }

    internal class CodedInputResolver : BaseCodedOperandResolver
    {
        /// <summary>
        /// Order of checks: a plain-located user pin gets an input contact; otherwise a non-ANY
        /// value reuses a variable.
        /// </summary>
        protected override void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter inputParam)
        {
            if (inputParam.HasValue)
            {
                if (inputParam.Value.HasAssociatedUserPin && inputParam.Value.AssociatedUserPin.HasPlainLocation)
                {
                    AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, inputParam, true);
                }
                else if (inputParam.Value.ValueType != InterfaceValueType.VST_ANY)
                {
                    AddElementBasedOnVariable(parserContext, parserHandler, operationFe, inputParam);
                }
            }
            else if (inputParam.InterfaceType == InterfaceType.IT_INSINK)
            {
                // An IT_INSINK parameter with no value still gets an input contact, linked like
                // any other.
                AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, inputParam, true);
            }
        }
    }

    internal class CodedOutputResolver : BaseCodedOperandResolver
    {
        protected override void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter outputParam)
        {
            // A plain-located user pin gets a contact with isInput false, and the return skips
            // registering a variable.
            if (outputParam.HasValue)
            {
                if (outputParam.Value.HasAssociatedUserPin && outputParam.Value.AssociatedUserPin.HasPlainLocation)
                {
                    AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, outputParam, false);
                    return;
                }

                if (outputParam.Value.ValueType != InterfaceValueType.VST_ANY)
                {
                    // Registers the operation element under the member name, so later input or
                    // in/out parameters with that name link back to this operation.
                    parserContext.VariablesScope.AddVariable(outputParam.Value.CompileIntefaceMember.Name, operationFe, true, outputParam);
                }
            }
        }
    }

    #region Frame Block Resolvers

    //Has different HasValue condition
    internal class FrameBlockInOutResolver : CodedInOutResolver
    {
        /// <summary>
        /// HasValue, HasDataMember and a non-ANY type must all hold. Then IsVke selects the
        /// variable path with the in/out transformation, and anything else gets a contact with
        /// isInput false.
        /// </summary>
        protected override void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter inputParam)
        {
            if (inputParam.HasValue && inputParam.Value.HasDataMember && inputParam.Value.ValueType != InterfaceValueType.VST_ANY)
            {
                if (inputParam.Value.IsVke)
                {
                    Variable<string> varContact;
                    if (parserContext.VariablesScope.TryGetVariableElement(inputParam.Value.CompileIntefaceMember.Name, out varContact))
                    {
                        if (!varContact.IsAdded)
                        {
                            TransformInputToInOutContact(parserContext, parserHandler, varContact);
                            parserHandler.AddChildElementToBlock(parserContext, varContact.Elements);
                        }
                        LinkParameterTargets(operationFe, inputParam, varContact.Element);
                    }
                }
                else
                {
                    AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, inputParam, false);
                }
            }
        }
    }

    internal class FrameBlockInputResolver : CodedInputResolver
    {
        /// <summary>
        /// This path is reached only for parameters with a value. IsVke reuses a variable, and
        /// other data members get an input contact.
        /// </summary>
        protected override void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter inputParam)
        {
            if (inputParam.HasValue)
            {
                if (inputParam.Value.HasDataMember && inputParam.Value.ValueType != InterfaceValueType.VST_ANY)
                {
                    if (inputParam.Value.IsVke)
                    {
                        AddElementBasedOnVariable(parserContext, parserHandler, operationFe, inputParam);
                    }
                    else
                    {
                        AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, inputParam, true);
                    }
                }
                else if (inputParam.InterfaceType == InterfaceType.IT_INSINK)
                {
                    // Unlike the coded input resolver, IT_INSINK is handled here only when the
                    // parameter has a value but lacks a data member or is VST_ANY.
                    AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, inputParam, true);
                }
            }
        }
    }

    internal class FrameBlockOutputResolver : CodedOutputResolver
    {
        /// <summary>
        /// Only parameters with a value and a non-ANY data member are handled. IsVke registers the
        /// operation as a variable, and anything else gets a contact with isInput false.
        /// </summary>
        protected override void ResolveSingleParameter(IParserContext<string> parserContext, ICodedParserHandlerActions parserHandler, IFunctionalElement operationFe, IInterfaceParameter outputParam)
        {
            if (outputParam.HasValue && outputParam.Value.HasDataMember && outputParam.Value.ValueType != InterfaceValueType.VST_ANY)
            {
                if (outputParam.Value.IsVke)
                {
                    parserContext.VariablesScope.AddVariable(outputParam.Value.CompileIntefaceMember.Name, operationFe, true, outputParam);
                }
                else
                {
                    AddChildElementBasedOnContact(parserContext, parserHandler, operationFe, outputParam, false);
                }
            }
        }
    }

    #endregion
}
