/*
 * Visits an instruction block tree and adds a correction section for each jump or return macro it
 * finds. Each initial block gets a fresh JumpLabelState, whose CurrentBlock is set while a block
 * is being visited. For each jump, the state generates a correction label, and a section with that
 * name is created in the current block, given a new basic block id and added to it. Then every
 * jump label correction element runs with the jump, its single linked target, the state and the
 * new section.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class JumpLabelProtector : TreeProtectorRecursiveVisitorBase<IJumpLabelState>
    {
        #region Fields
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly IBasicBlockAdministration m_BasicBlockAdministration;
        private readonly IJumpLabelMacroDetector m_JumpLabelMacroDetector;
        /// <summary>
        /// Run in enumeration order for every jump; unlike the administration and the detector,
        /// this and the instruction factory are not checked for null.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<IJumpLabelCorrectionElement> m_JumpLabelCorrectionElements;
        #endregion

        #region CTor
        public JumpLabelProtector(IProtectionInstructionFactory instructionFactory,
            IBasicBlockAdministration basicBlockAdministration,
            IJumpLabelMacroDetector jumpLabelMacroDetector,
            System.Collections.Generic.IEnumerable<IJumpLabelCorrectionElement> jumpLabelCorrectionElements)
        {
            if (basicBlockAdministration == null)
            {
                throw new ArgumentNullException(nameof(basicBlockAdministration));
            }
            if(jumpLabelMacroDetector == null)
            {
                throw new ArgumentNullException(nameof(jumpLabelMacroDetector));
            }
            m_InstructionFactory = instructionFactory;
            m_BasicBlockAdministration = basicBlockAdministration;
            m_JumpLabelMacroDetector = jumpLabelMacroDetector;
            m_JumpLabelCorrectionElements = jumpLabelCorrectionElements;
        }
        #endregion

        #region Overrride of VisitorBase<IJumpLabelState>
        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }
            // A new state per initial block restarts the jump numbering at 0 for each initial
            // block.
            instructionBlock.Visit(this, new JumpLabelState());
        }
        
        protected override bool Accept(IJumpLabelState data, IInstructionBlock block)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            try
            {
                // CreateCorrectionSection adds to CurrentBlock, so it is set for the whole base
                // visit of this block and cleared in finally, even when the visit throws.
                data.CurrentBlock = block;
                return base.Accept(data, block);
            }
            finally
            {
                data.CurrentBlock = null;
            }
        }

        protected override bool Accept(IJumpLabelState data, IMacroInstruction macro)
        {
            if (m_JumpLabelMacroDetector.IsJumpOrReturn(macro))
            {
                // The cast requires every jump or return to be an ITracerCheckMacroInstruction,
                // and Single requires exactly one linked target; otherwise
                // InvalidOperationException is thrown.
                var tracerMacro = (ITracerCheckMacroInstruction) macro;
                var tracerGotoMacro = tracerMacro.LinkedTargets.Single();
                MakeCorrection(tracerMacro, tracerGotoMacro, data);
            }
            return true;
        }

        private void MakeCorrection(ITracerCheckMacroInstruction jumpMacro, ITracerCheckMacroInstruction labelMacro, IJumpLabelState data)
        {
            // The section is created and added to the block before any correction element runs, so
            // the elements receive a section that is already part of the block.
            var correctionSection = CreateCorrectionSection(jumpMacro, data);
            var corrData = new CorrectionElementData()
            {
                Jump = jumpMacro,
                Label = labelMacro,
                Data = data,
                CorrectionSection = correctionSection,
            };
            foreach (var correctionElement in m_JumpLabelCorrectionElements)
            {
                correctionElement.Correct(corrData);
            }
        }

        

        private IInstructionSection CreateCorrectionSection(ITracerCheckMacroInstruction jumpMacro, IJumpLabelState data)
        {
            // Must come before the section creation, which reads the new CurrentCorrectionLabel
            // for the section name.
            data.CreateCorrectionLabel(jumpMacro.LabelValue);
            var correctionSection = m_InstructionFactory.CreateInstructionSection(data.CurrentBlock,
                TreeSectionNames.Jump(data.CurrentCorrectionLabel),m_BasicBlockAdministration.GetJumpCorrectionBasicBlock(jumpMacro));
            // The new section's basic block gets a fresh tracer id drawn for the current block.
            correctionSection.GetBasicBlock<IBasicBlock>().TracerState.TracerId =
                m_BasicBlockAdministration.GetNewBasicBlockId(data.CurrentBlock);
            // Added through Add on the block, whereas the loop end protector inserts its section
            // directly behind its macro.
            data.CurrentBlock.Add(correctionSection);
            return correctionSection;
        }

        #endregion

    }
}
