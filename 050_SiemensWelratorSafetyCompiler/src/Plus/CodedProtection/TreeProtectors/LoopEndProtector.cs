/*
 * Finds backward jumps in an instruction block tree and inserts a loop end section directly behind
 * each one. For each initial block, the failsafe object factory creates the coded protection block
 * extension of that block, and this extension serves as the visit state. When a macro is a tracer
 * check instruction with backward direction, a LoopEnd section is created for the macro's parent
 * and inserted behind the macro. All loop end correction elements then run in order with the block
 * extension, the jump and that section.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class LoopEndProtector : TreeProtectorRecursiveVisitorBase<ICodedProtectionBlockExtension>
    {
        #region Fields
        /// <summary>
        /// Used only to create the block extension that serves as the visit state.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_Fom;
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly IEnumerable<ILoopEndCorrectionElement> m_LoopEndCorrectionElements;
        #endregion

        #region CTor
        public LoopEndProtector(ISupplementCachingFailsafeObjectFactory fom,
            IProtectionInstructionFactory instructionFactory,
            IEnumerable<ILoopEndCorrectionElement> loopEndCorrectionElements)
        {
            m_Fom = fom;
            m_InstructionFactory = instructionFactory;
            m_LoopEndCorrectionElements = loopEndCorrectionElements;
        }
        #endregion

        #region Overrride of VisitorBase<LoopEndState>
        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }
            // The extension is created once per initial block and shared by every backward jump
            // found in it.
            var state = m_Fom.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);
            instructionBlock.Visit(
                this, state);
        }

        protected override bool Accept(ICodedProtectionBlockExtension data, IMacroInstruction macro)
        {
            // Unlike the cast in JumpLabelProtector, "as" lets other macro types pass without
            // error.
            var tracerMacro = macro as ITracerCheckMacroInstruction;
            if (tracerMacro != null && tracerMacro.Direction == JumpLabelDirection.Backward)
            {
                var loopEndSection = AddLoopEndSection(tracerMacro);
                RunCorrectionElements(data, tracerMacro, loopEndSection);
            }
            return true;
        }

        private IInstructionSection AddLoopEndSection(ITracerCheckMacroInstruction tracerMacro)
        {
            // The section is created with the follower of the jump's basic block.
            var loopEndSection = m_InstructionFactory.CreateInstructionSection(tracerMacro.Parent,
                TreeSectionNames.LoopEnd, tracerMacro.GetBasicBlock<IBasicBlock>().Follower);
            // Inserting behind the jump places the loop end section right after the backward jump
            // within its parent.
            tracerMacro.Parent.Insert(
                InsertionPosition.Behind, tracerMacro, loopEndSection);
            return loopEndSection;
        }

        private void RunCorrectionElements(ICodedProtectionBlockExtension data, ITracerCheckMacroInstruction tracerMacro, IInstructionSection loopEndsection)
        {
            var loopEndData = new LoopEndData()
            {
                Block = data,
                JumpBackwardMacro = tracerMacro,
                LoopEndSection = loopEndsection
            };
            // The elements receive the section after it has already been inserted into the tree.
            foreach (var correctionElement in m_LoopEndCorrectionElements)
            {
                correctionElement.Correct(loopEndData);
            }
        }

        #endregion
    }
}
