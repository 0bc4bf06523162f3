/*
 * Appends a DecD macro to the loop-end section and fills its parameters through a D
 * static-and-temp value creator. Both operand types of the macro are the block's D-signature
 * operand type. LoopEndSection and Block are read here, and they are set by
 * LoopEndCorrectionBase.Correct(LoopEndData) before this override runs.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.InstructionsAndTypes;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.ProtectionMacroInstanceDefinitions;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// Recalculates D after loop end in order to avoid toggling
    /// </summary>
    internal class DIncCalculation : LoopEndCorrectionBase
    {
        /// <summary>
        /// Needs only the shared loop-end factories; all per-loop data arrives later through
        /// Correct(LoopEndData).
        /// </summary>
        public DIncCalculation(LoopEndFactories factories) : base(factories)
        {
           
        }

        protected override void Correct()
        {
            // Each call builds a new macro, so every processed loop end gets its own DecD
            // instruction.
            IMacroInstruction substractDMacro = GetSubstractDMacro();
            // Appends after whatever earlier corrections already placed in LoopEndSection, so the
            // order in which corrections run sets the order of the macros.
            LoopEndSection.Add(substractDMacro);
            WireSubstractDMacro(substractDMacro);
        }

        private void WireSubstractDMacro(IMacroInstruction substractDMacro)
        {
            // A fresh value creator is built for each macro and fills that macro's D static and
            // temp parameters.
            ValueCreatorFactory.CreateDStaticAndTempValueCreator().CreateValues(substractDMacro);
        }

        private IMacroInstruction GetSubstractDMacro()
        {
            // Uses the block's D operand type for both type arguments of the lookup, so the macro
            // variant matches the block's D signature.
            IFCompilerIntrinsicInstruction instruction = InstructionFactory.GetMacroById(LoopEndSection.CodedTree.MacroTargetInformation, MacroLookupIds.DecD, Block.DSignatureType.OperandType, Block.DSignatureType.OperandType);

            return InstructionFactory.CreateMacroInstruction(LoopEndSection, instruction, FGateType.BitLogic);
        }
    }
}
