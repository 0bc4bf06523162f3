using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Actual implementation of IBlockInformationScanState:
    /// Maintains a list of already processed instruction blocks (prevent endless recursion)
    /// Maintains a current instruction block. Every time an instruction block is entered within a protector, 
    /// the instruction block is entered to the scanstate ans this is our current block.
    /// </summary>
    internal class ContextScanState : IContextScanState
    {
        /// <summary>
        /// Membership is by the set's equality of IBlockInformation, so the same block is reported
        /// once however many callers reach it.
        /// </summary>
        public bool HasBeenProgressed(IBlockInformation blockInformation)
        {
            return m_ProgressedBlockInformations.Contains(blockInformation);
        }

        public void AddProgressed(IBlockInformation blockInformation)
        {
            // Adding a block already present leaves the set unchanged.
            m_ProgressedBlockInformations.Add(blockInformation);
        }

        public ICallContextEdit CurrentCallContextOfInstructionBlock { get; private set; }

        public IInstructionBlockEdit CurrentInstructionBlock { get; private set; }

        /// <summary>
        /// Both the block and its call context are replaced together so they always describe the
        /// same block.
        /// </summary>
        public void SetCurrentInstructionBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException("instructionBlock");
            }

            CurrentInstructionBlock = (IInstructionBlockEdit)instructionBlock;
            // The call context becomes null when the block's context is not an ICallContextEdit;
            // callers that write to it expect it to be set.
            CurrentCallContextOfInstructionBlock = instructionBlock.CallContext as ICallContextEdit;
        }

        /// <summary>
        /// Used when leaving the outermost block, so a later scan does not write into a finished
        /// block.
        /// </summary>
        public void ClearCurrentInstructionBlock()
        {
            CurrentInstructionBlock = null;
            CurrentCallContextOfInstructionBlock = null;
        }

        public bool HasCurrentInstructionBlock
        {
            get { return CurrentInstructionBlock != null; }
        }

        /// <summary>
        /// Grows for the whole scan and is never cleared, which keeps each block from being scanned
        /// twice and stops endless recursion on cyclic calls.
        /// </summary>
        private readonly HashSet<IBlockInformation> m_ProgressedBlockInformations = new HashSet<IBlockInformation>();
    }
}
