namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// this is a base class for instruction based parser handlers
    /// </summary>
    internal abstract class CodedBaseParserHandler : BaseParserHandler<IFInstructionInfo, string>, 
        ICodedParserHandlerActions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodedBaseParserHandler"/> class.
        /// </summary>
        /// <param name="functionalElementFactory">functionalElementFactory</param>
        /// <param name="functionalSignatureBlFactory">functionalSignatureBlFactory</param>
        /// <exception cref="System.ArgumentNullException">if functionalElementFactory is null</exception>
        protected CodedBaseParserHandler(IFunctionalElementFactory functionalElementFactory, 
            ISatelliteElementsHandler satelliteElementsHandler,
            IFunctionalSignatureBlFactory functionalSignatureBlFactory, 
            IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer)
            : base(functionalElementFactory,
            satelliteElementsHandler,
            functionalSignatureBlFactory)
        {
            if (operandResolverContainer == null)
            {
                throw new ArgumentNullException(nameof(operandResolverContainer));
            }
            if (!(functionalSignatureBlFactory is ICodedFunctionalSignatureBlFactory))
            {
                throw new ArgumentException("Got a FunctionalSignatureBlFactory that is not a coded one");
            }

            OperandResolvers = operandResolverContainer;
        }
        #region Properties
        /// <summary>
        /// Gets the concrete functional signature business logic factory for coded language.
        /// </summary>
        /// <value>
        /// The concrete functional signature business logic factory for coded language.
        /// </value>
        protected ICodedFunctionalSignatureBlFactory FunctionalSignatureBlFactory =>
                (ICodedFunctionalSignatureBlFactory)m_FunctionalSignatureBlFactory;
        #endregion
        #region ICCodedParserHandlerActions
        /// <inheritdoc />
        public IFunctionalElement CreateFeForContact(IParserContext<string> parserContext,
            IInterfaceParameter param,
            bool isInput)
        {
            if (!m_FeFactory.TryGetFunctionalElement<IFParameterInfo>(
                parserContext.CurrentBlockElement,
                CreateFParameterInfo(param, isInput),
                out IFunctionalElement newFe))
            {
                throw new FunctionalSignatureException("Cannot create a functional element");
            }

            return newFe;
        }

        /// <inheritdoc />
        public void LinkParameterTargets(
            IFunctionalElement operationFe, 
            IInterfaceParameter param,
            IFunctionalElement contactFe)
        {
            ((AttributedBaseFunctionalElement<IFInstructionInfo>)operationFe).SourceData.ParameterTargets[param] = contactFe;
        }

        /// <summary>
        /// Creates the F parameter info.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="isInput">if set to <c>true</c> [is input].</param>
        /// <returns></returns>
        private IFParameterInfo CreateFParameterInfo(IInterfaceParameter param, bool isInput)
        {
           return FunctionalSignatureBlFactory.GetFInstructionInfoFactory().CreateFParameterInfo(param, isInput);
        }
        #endregion

        #region StoreOperandContext
        /// <summary>
        /// Gets the operand resolvers.
        /// </summary>
        /// <value>
        /// The operand resolvers.
        /// </value>
        protected IOperandResolverContainer<IInterfaceParameter, string> OperandResolvers { get; }

        /// <summary>
        /// Stores the single input contact variables.
        /// </summary>
        /// <param name="operationFe">The operation fe.</param>
        /// <param name="instruction">The instruction.</param>
        /// <param name="parserContext">The parser context.</param>
        protected void StoreContactOperand(IFunctionalElement operationFe, IFInstructionInfo instruction, IParserContext<string> parserContext)
        {
            if (instruction.HasOperand && instruction.Operand.HasValue)
            {
                parserContext.VariablesScope.AddVariable(instruction.Operand.Value.CompileIntefaceMember.Name, operationFe, true);
            }
        }
        /// <summary>
        /// Stores the operation outputs as variables.
        /// </summary>
        /// <param name="operationFe">The operation fe.</param>
        /// <param name="instruction">The instruction.</param>
        /// <param name="parserContext">The parser context.</param>
        private void StoreOperationOutputs(IFunctionalElement operationFe, IFInstructionInfo instruction, IParserContext<string> parserContext)
        {
            foreach (var outputParam in instruction.Connections.Outputs)
            {
                if (outputParam.HasValue)
                {
                    parserContext.VariablesScope.AddVariable(outputParam.Value.CompileIntefaceMember.Name, operationFe, true);
                }
            }
        }

        /// <summary>
        /// Stores the variables of an contact that if already present should not be replaced 
        /// </summary>
        /// <param name="operationFe">the operation fe</param>
        /// <param name="instruction">contact instruction</param>
        /// <param name="parserContext">parser context</param>
        private void StoreContactOutputs(IFunctionalElement operationFe, IFInstructionInfo instruction, IParserContext<string> parserContext)
        {
            foreach(var outputParam in instruction.Connections.Outputs)
            {
                if(outputParam.HasValue)
                {
                    parserContext.VariablesScope.AddVariable(outputParam.Value.CompileIntefaceMember.Name, operationFe, false);
                }
            }
        }

        /// <summary>
        /// Gets the or create contact fe from single param instruction.
        /// </summary>
        /// <param name="instruction">The instruction.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected IFunctionalElement GetOrCreateContactFeFromSingleParamInstruction(IFInstructionInfo instruction, IParserContext<string> context)
        {
            IFunctionalElement resultFe = null;
            IInterfaceParameter deviceParameter = instruction.Connections.Inputs.FirstOrDefault();

            if (deviceParameter != null)
            {
                // In case of DateTypeConstant also create a new FE
                if (deviceParameter.Value.HasAssociatedUserPin && (
                    deviceParameter.Value.AssociatedUserPin.HasPlainLocation ||
                    deviceParameter.Value.ValueType == InterfaceValueType.ConstantString))
                {
                    resultFe = CreateFeForContact(context, deviceParameter, true);
                    StoreContactOutputs(resultFe, instruction, context);
                }
                else
                {
                    // if variable already has a value (result of another instruction), then return it
                    // otherwise create a new contact fe for it
                    Variable<string> variable = context.VariablesScope.GetVariableElement(deviceParameter.Value.CompileIntefaceMember.Name);
                    resultFe = variable.Element;

                    if(variable.IsAdded)
                    {
                        StoreOperationOutputs(resultFe, instruction, context);
                    }
                    else
                    {
                        StoreContactOutputs(resultFe, instruction, context);
                    }
                }
            }
            return resultFe;
        }
        #endregion

        #region CatchOperations
        /// <summary>
        /// Determines whether the specified instruction is operation.
        /// </summary>
        /// <param name="instruction">The instruction.</param>
        /// <returns>
        ///   <c>true</c> if the specified instruction is operation; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsOperation(IFInstructionInfo instruction)
        {
            return !instruction.IsTab && 
                   !instruction.IsTabOperand && 
                   !instruction.IsContact && 
                   instruction.GateType != GateType.Operation && 
                   !IsSingleInputLogicOperation(instruction);
        }

        /// <summary>
        /// A NameOperand (e.g. contact) might be part of a logic operation e.g. "A" or "O" instruction. Then, it is also defined
        /// as masked source element with a logic operation gate type. But because these instructions are handled as contact, they
        /// produce a real FE in the syntax tree. The actual logic operation with the name operand as inptu source is represented as
        /// sytem generated FE, too. In such a case, the logic operation is already implicitly represented by the additional FE and
        /// does not require any work here.
        /// For illustration: Instruction "O     "P_MP3023DL_MV_21_9pi6_TOH".PCWT_SIG" produces a name operand FE and an additional system generated
        /// FE "OrGate" (different direcion). All subsequent (see "LogicOperationBaseConsistency") instructions' input contacts' type will be
        /// changed to be the result of the OR operation.
        /// </summary>
        /// <param name="instruction"></param>
        /// <returns></returns>
        private bool IsSingleInputLogicOperation(IFInstructionInfo instruction)
        {
            return instruction is IMaskedSourceElement maskedSourceElement &&
                   maskedSourceElement.UnderlyingGateType == GateType.ImplicitOperand &&
                   !instruction.Outputs.Any() &&
                   instruction.HasOperand;
        }
        #endregion
    }
}
