/*
 * Walks each instruction block once and assigns a basic block to every node. ProtectInitialBlock
 * resets the shared data and sets the current block. It then lets each handler prepare the block,
 * visits the block's content and lets each handler finish it, all while a UsedVariableActivator is
 * in scope with the block's IsFob flag. During the visit, each macro goes to every handler and
 * then to the used-variable assigner. Generic instructions and sections receive the current basic
 * block. One data object is shared by every handler and every call.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class BasicBlockDetector : TreeProtectorRecursiveVisitorBase<IBlockDetectorData>
    {
        /// <summary>
        /// Handlers run in enumeration order. This argument is not null-checked, so a null value
        /// fails at the first foreach.
        /// </summary>
        private readonly IEnumerable<IBasicBlockHandler> m_BasicBlockHandler;
        private readonly IUsedVariableAssigner m_UsedVariableAssigner;
        private readonly IBlockDetectorData m_BlockDetectorData;

        public BasicBlockDetector(IEnumerable<IBasicBlockHandler> basicBlockHandler, IUsedVariableAssigner usedVariableAssigner, IBlockDetectorData blockDetectorData)
        {
            if (usedVariableAssigner == null)
            {
                throw new ArgumentNullException("usedVariableAssigner");
            }

            if (blockDetectorData == null)
            {
                throw new ArgumentNullException("blockDetectorData");
            }

            this.m_BasicBlockHandler = basicBlockHandler;
            this.m_UsedVariableAssigner = usedVariableAssigner;
            this.m_BlockDetectorData = blockDetectorData;
        }

        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException("instructionBlock");
            }

            try
            {
                // Clears the current block, the call flag, the current basic block and the labels
                // left over from the previous instruction block.
                this.m_BlockDetectorData.ResetCurrents();
                this.m_BlockDetectorData.CurrentBlock = instructionBlock;

                using (new UsedVariableActivator(this.m_UsedVariableAssigner, instructionBlock.IsFob))
                {
                    foreach (var handler in this.m_BasicBlockHandler)
                    {
                        handler.ProtectInitialBlock(this.m_BlockDetectorData, instructionBlock);
                    }

                    // The visit runs between the two handler passes, so HandleMacro sees the
                    // current basic block set by ProtectInitialBlock.
                    instructionBlock.Visit(this, this.m_BlockDetectorData);

                    foreach (var handler in this.m_BasicBlockHandler)
                    {
                        handler.FinishBlock(this.m_BlockDetectorData, instructionBlock);
                    }
                }
            }
            finally
            {
                // Clearing CurrentBlock in finally also happens after an exception, so a later
                // GetNextIdForCurrentBlock outside a block throws instead of using a stale block.
                this.m_BlockDetectorData.CurrentBlock = null;
            }
        }

        protected override bool Accept(IBlockDetectorData data, IMacroInstruction macroInstruction)
        {
            foreach (var handler in this.m_BasicBlockHandler)
            {
                handler.HandleMacro(data, macroInstruction);
            }

            // The handlers run first, so the macro already has its basic block when its used
            // variables are assigned.
            this.m_UsedVariableAssigner.AssignUsedVariables(data, macroInstruction);

            return true;
        }

        protected override bool Accept(IBlockDetectorData data, IGenericInstruction genericInstruction)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (genericInstruction == null)
            {
                throw new ArgumentNullException("genericInstruction");
            }

            // The basic block is assigned first because the call check below reads it back from
            // the instruction.
            genericInstruction.SetBasicBlock(data.CurrentBasicBlock);

            // Only calls whose parameter has a callable are recorded in the call state of their
            // basic block.
            if (genericInstruction.IsCall && genericInstruction.CallParameter.Value.HasCallable)
            {
                genericInstruction.GetBasicBlock<IBasicBlock>().CallState.AddCall(genericInstruction);
            }

            // While a call's children are visited and its used variables are assigned, the flag is
            // true; afterwards it is set to false.
            using (new InsideCallStateAssigner(data, genericInstruction.IsCall))
            {
                this.m_UsedVariableAssigner.AssignUsedVariables(data, genericInstruction);
                return base.Accept(data, genericInstruction);
            }
        }

        protected override bool Accept(IBlockDetectorData data, IInstructionSection instructionSection)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (instructionSection == null)
            {
                throw new ArgumentNullException("instructionSection");
            }

            // A section takes the current basic block before its children are visited.
            instructionSection.SetBasicBlock(data.CurrentBasicBlock);
            return base.Accept(data, instructionSection);
        }
    }
}
