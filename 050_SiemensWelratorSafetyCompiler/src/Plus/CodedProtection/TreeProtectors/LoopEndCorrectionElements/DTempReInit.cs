/*
 * Appends a DInit macro to the loop-end section and wires its D static and temp parameters with
 * the same value creator that DIncCalculation uses. Only the macro id differs between the two. The
 * loop-end section and the block come from the state that LoopEndCorrectionBase sets just before
 * this override runs.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.InstructionsAndTypes;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.InitVariableInstanceDefinitions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Trees.Coded.CommunicationElements;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// D temp re-init at the end of a loop
    /// </summary>
    internal class DTempReInit : LoopEndCorrectionBase
    {
        #region public
        /// <summary>
        /// Inits the loop end D temp re-init
        /// </summary>
        public DTempReInit(LoopEndFactories factories)
            : base(factories)
        {
        }
        #endregion
 

        #region LoopCorrection
        /// <summary>
        /// Runs once for each Correct(LoopEndData) call, so every loop end gets its own re-init
        /// macro.
        /// </summary>
        protected override void Correct()
        {
            IMacroInstruction dinitMacro = GetDInitMacro();
            // The macro is added to the end of LoopEndSection before its parameters are wired. Its
            // place among the other loop-end corrections therefore depends on the order in which
            // they are invoked.
            LoopEndSection.Add(dinitMacro);
            WireDInitMacro(dinitMacro);
        }

        private void WireDInitMacro(IMacroInstruction dinitMacro)
        {
            // Wiring goes through a newly created DStaticAndTempValueCreator, which in turn wraps
            // a new TempDValueCreator.
            ValueCreatorFactory.CreateDStaticAndTempValueCreator().CreateValues(dinitMacro);            
        }

        private IMacroInstruction GetDInitMacro()
        {
            // The DInit variant is looked up with the block's D operand type in both type slots,
            // so it matches the block's D signature.
            IFCompilerIntrinsicInstruction instruction = InstructionFactory.GetMacroById(LoopEndSection.CodedTree.MacroTargetInformation, MacroLookupIds.DInit, Block.DSignatureType.OperandType, Block.DSignatureType.OperandType);

            // CreateMacroInstruction receives LoopEndSection as parent; the explicit Add in
            // Correct is what places the macro in the section.
            return InstructionFactory.CreateMacroInstruction(LoopEndSection, instruction, FGateType.BitLogic);
        }
        #endregion
    }
}
