using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// Correction for a TrAdd and a TrCheck after a D correction statement to check that the last call or jump
    /// was done and not skipped
    /// </summary>
    internal class TrCheckAndPropagationCorrection : LoopEndCorrectionBase
    {
        #region public
        public TrCheckAndPropagationCorrection(LoopEndFactories correctionElementFactories) : base(correctionElementFactories)
        {
        }
        #endregion

        #region protected
        protected override void Correct()
        {
            // Unlike the other corrections, this macro is added to the section inside
            // GetMacroBlock, before any wiring.
            var OpTrAdd = GetMacroBlock(MacroLookupIds.OpTrAdd, LoopEndSection, LoopEndSection.GetBasicBlock<IBasicBlock>());
            // The tracer check is wired before D correction is wired to temp D; both act on the
            // same macro.
            WireTrCheck(OpTrAdd);
            WireDcorrToTempD(OpTrAdd);
        }
        #endregion

        #region private
       

        /// <summary>
        /// Wires the TrCheck
        /// </summary>
        /// <param name="loopEndCorrection"></param>
        private void WireTrCheck(IMacroInstruction loopEndCorrection)
        {
            ValueCreatorFactory.CreateTracerCheckValueCreator().CreateValues(loopEndCorrection);
        }

        /// <summary>
        /// Adds a macro instruction to the list of macro calls.
        /// Instances will be fetched from xml data file.
        /// </summary>
        /// <param name="lookupId">one of the predefined enumeration MacroInstanceId 
        /// indicating the macro to use</param>
        /// <param name="basicBlock">Basic block the instruction belongs to</param>
        /// <param name="parent">Parent instruction collection</param>
        /// <returns>the generic instruction with linked macro instruction</returns>
        private IMacroInstruction GetMacroBlock(MacroLookupIds lookupId,
            IInstructionCollection parent, IBasicBlock basicBlock)
        {
            // The lookup uses no operand types, as the D correction for calls does.
            IFCompilerIntrinsicInstruction instruction = InstructionFactory.GetMacroById(LoopEndSection.CodedTree.MacroTargetInformation, lookupId, TypeClass.NONE, TypeClass.NONE);

            // Built with word logic and an explicit basic block, whereas the other loop end macros
            // use bit logic.
            IMacroInstruction macro = InstructionFactory.CreateMacroInstruction(parent, instruction, basicBlock, FGateType.WordLogic);
            parent.Add(macro);
                return macro;
        }


        #endregion
    }
}
