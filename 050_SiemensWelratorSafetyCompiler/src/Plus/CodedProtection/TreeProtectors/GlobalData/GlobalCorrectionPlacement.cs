using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Implements the common logic to handle a common part of a correction block in tree like structure.
    /// </summary>
    internal class GlobalCorrectionPlacement : IGlobalCorrectionPlacement
    {
        /// <summary>
        /// Prefix for debug names of calculation contexts created for read-only global values.
        /// </summary>
        private const string ReadonlyPrefix = "ReadOnly_";

        /// <summary>
        ///  Identifier mapping factory.
        /// </summary>
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        /// <summary>
        /// The factory used to create value creators for various expression types.
        /// </summary>
        private readonly IValueCreatorFactory m_ValueCreatorFactory;

        /// <summary>
        ///  The instruction factory.
        /// </summary>
        private readonly IProtectionInstructionFactory m_InstructionFactory;

        /// <summary>
        ///  The calculation context factory.
        /// </summary>
        private readonly ICalculationContextFactory m_CalculationContextFactory;

        /// <summary>
        ///  The interface value factory.
        /// </summary>
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        /// <summary>
        ///  The coded tree factory, for basic blocks.
        /// </summary>
        private readonly ICodedTreeFactory m_CodedTreeFactory;

        /// <summary>
        ///  The basic block to use for move operations.
        /// </summary>
        private IBasicBlock m_BasicBlock;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalCorrectionPlacement"/> class.
        /// </summary>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <param name="instructionFactory">The macro instruction factory.</param>
        /// <param name="valueCreatorFactory">The value creator and LHS value creator factory.</param>
        /// <param name="codedTreeFactory">Coded tree factory for basic blocks.</param>
        /// <param name="interfaceValueFactory">The interface value and constant value factory.</param>
        /// <param name="calculationContextFactory">The calculation context factory.</param>
        public GlobalCorrectionPlacement(IIdentifierMappingFactory identifierMappingFactory,
            IProtectionInstructionFactory instructionFactory,
            IValueCreatorFactory valueCreatorFactory,
            ICodedTreeFactory codedTreeFactory,
            IInterfaceValueFactory interfaceValueFactory,
            ICalculationContextFactory calculationContextFactory)
        {
            this.m_IdentifierMappingFactory = identifierMappingFactory;
            this.m_InstructionFactory = instructionFactory;
            this.m_ValueCreatorFactory = valueCreatorFactory;
            this.m_CodedTreeFactory = codedTreeFactory;
            this.m_InterfaceValueFactory = interfaceValueFactory;
            this.m_CalculationContextFactory = calculationContextFactory;
        }

        /// <summary>
        /// Initializes generating correction block to common functionality.
        /// </summary>
        /// <param name="correctionBlock">The correction block.</param>
        public void StartBlock(IInstructionBlock correctionBlock)
        {
            // The block must be empty before generation starts, because instructions are only
            // appended and a second start would mix two correction blocks.
            if (correctionBlock.Any())
            {
                throw new System.InvalidOperationException("An empty block is expected!");
            }

            // Set before any instruction is added so the block is generated even if nothing else
            // marks it.
            correctionBlock.GenerationNeeded = true;
            // Every move created afterwards is placed in this one basic block, so StartBlock must
            // be called before any placement method.
            this.m_BasicBlock = this.m_CodedTreeFactory.CreateBasicBlock("BB_0");
        }

        /// <summary>
        ///  Place readonly global correction to correction block.
        /// </summary>
        /// <param name="correctionBlock">The correction block.</param>
        /// <param name="value">The value that should be copied with global FLocal context.</param>
        /// <returns>The new calculation context. </returns>
        public ICalculationContext PlaceGlobalCorrectionForReadOnly(IInstructionBlock correctionBlock, IEvtalinbleValue value)
        {
            //signature holder for the value accessible from the write protection list entry call.
            //If a mapping works on this writeprotection entry then the global value holder will be the outcome after (destination of the move instruction)
            // The write protection entry is an input signature having the outcome of the GetLhsValue e.g. a EL_BIT or EL_BIT_ARRAY.
            //As the signatures are struct members the naming of the signatures uses a dot notation to show which value the member represents.
            // The global signature is needed as the outcome of the move operation will be the value accessible within the program
            IBSignature globalSignature = this.m_IdentifierMappingFactory
                .CreateVirtualBSignatureMapping(correctionBlock.Block, value, FailsafeFixedBSignatureType.GlobalContext)
                .GetOrCreateBSignature();

            // The coded move uses the member's operand type as both source and target type, so no
            // conversion happens during the copy.
            IMacroInstruction movingInstruction = this.CreateCodedMoveMacroInstruction(value.CompileIntefaceMember, correctionBlock);
            // The value creator fills the operands of the move just created, with the global
            // signature as its destination.
            this.m_ValueCreatorFactory
                .CreateGlobalDataReadOnlyValueCreator(value, globalSignature)
                .CreateValues(movingInstruction);

            // Pass ownership to calculation context
            return this.m_CalculationContextFactory.CreateCalculationContext(globalSignature.BSignatureValue, this.GetDebugName(value), GlobalContextDirectionType.Input);
        }

        /// <summary>
        /// Adds move statements to correction block. These move statements take global FLocal context signal pairs from system token
        /// and add them to correction context
        /// </summary>
        /// <param name="correctionBlock">Correction block where move statement is added.</param>
        /// <param name="dbBlockNumber">Correction db block number</param>
        /// <param name="bitOffsetDInt">Offset of the correction data block entries.</param>
        public void PlaceSystemCall(IInstructionBlock correctionBlock, int dbBlockNumber, int bitOffsetDInt)
        {
            //Generates data access to the db containing the data block number for correction
            ICompileInterface compileInterface = correctionBlock.CompileInterface;
            // Block number and offset are written as two separate constant moves; their order in
            // the block follows the call order.
            this.PlaceMoveFromConstant(correctionBlock, dbBlockNumber, compileInterface.GetCompileInterfaceMember(CodedProtectionId.GlobalContextDbNumberVariableName));
            // The offset is written into the DInt offset variable of the global context.
            this.PlaceMoveFromConstant(correctionBlock, bitOffsetDInt, compileInterface.GetCompileInterfaceMember(CodedProtectionId.GlobalContextDIntOffsetInDbVariableName));
        }

        /// <summary>
        /// Adds move statements which write the constant in source to target.
        /// </summary>
        /// <param name="correctionBlock">Correction block where move statement is added.</param>
        /// <param name="constant">Source.</param>
        /// <param name="target">Target.</param>
        private void PlaceMoveFromConstant(IInstructionBlock correctionBlock, int constant, ICompileInterfaceMember target)
        {
            // The plain assign macro is typeless, so the source constant takes its type from the
            // target's operand type.
            IMacroInstruction moveMacroInstruction = this.CreatePlainMoveMacroInstruction(correctionBlock);

            // Set source
            moveMacroInstruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.EnLoadValue).Value = this.m_InterfaceValueFactory.CreateInterfaceValueForConstant(constant.ToString(), target.TypeData.OperandType);

            // Set destination in recreated instruction block
            moveMacroInstruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.AssignmentInterface).Value = this.m_InterfaceValueFactory.CreateInterfaceValueForStandard(target);
        }

        /// <summary>
        /// Gets the debug name of.
        /// </summary>
        /// <param name="value">The value.</param>
        private string GetDebugName(IEvtalinbleValue value)
        {
            // The prefix marks the debug name of a read-only copy, e.g. member Speed gives
            // ReadOnly_Speed.
            return ReadonlyPrefix + value.CompileIntefaceMember.Name;
        }

        /// <summary>
        /// Creates the macro instruction for coded moves.
        /// </summary>
        /// <param name="member">The member to move</param>
        /// <param name="correctionBlock">The correction block to create instruction for.</param>
        /// <returns>The created instruction.</returns>
        private IMacroInstruction CreateCodedMoveMacroInstruction(IInterfaceMember member, IInstructionBlock correctionBlock)
        {
            // Operand type is needed to pick the right coded split or concat macro variant.
            TypeClass operandType = member.TypeData.OperandType;
            IFCompilerIntrinsicInstruction intrinsicInstruction = this.m_InstructionFactory.GetMacroById(correctionBlock.CodedTree.MacroTargetInformation, MacroLookupIds.CodedSplitOrConcat, operandType, operandType);
            // Instructions are created in safe mode and placed in the basic block from StartBlock.
            IMacroInstruction macroInstruction = this.m_InstructionFactory.CreateMacroInstruction(correctionBlock, intrinsicInstruction, this.m_BasicBlock, FGateType.SafeMode);
            // Added immediately, so instructions appear in the order they are created.
            correctionBlock.Add(macroInstruction);

            // The caller still fills the operands after the instruction was added to the block.
            return macroInstruction;
        }

        /// <summary>
        /// Creates the macro instruction for generic moves.
        /// </summary>
        /// <param name="correctionBlock">The correction block to create instruction for.</param>
        /// <returns>The created instruction.</returns>
        private IMacroInstruction CreatePlainMoveMacroInstruction(IInstructionBlock correctionBlock)
        {
            // TypeClass.None on both sides selects the untyped plain assign variant.
            IFCompilerIntrinsicInstruction intrinsicInstruction = this.m_InstructionFactory.GetMacroById(correctionBlock.CodedTree.MacroTargetInformation, MacroLookupIds.PlainAssign, TypeClass.None, TypeClass.None);
            IMacroInstruction macroInstruction = this.m_InstructionFactory.CreateMacroInstruction(correctionBlock, intrinsicInstruction, this.m_BasicBlock, FGateType.SafeMode);
            // Adding before setting parameters means the block holds the instruction even if
            // operand setup then fails.
            correctionBlock.Add(macroInstruction);
            return macroInstruction;
        }
    }
}
