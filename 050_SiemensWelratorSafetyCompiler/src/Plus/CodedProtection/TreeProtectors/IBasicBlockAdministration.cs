using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Defines methods that are needed to administrate basic blocks throughout the protection workflow.
    /// </summary>
    internal interface IBasicBlockAdministration
    {
        /// <summary>
        /// Returns the entry block of the block if it exists, or null.
        /// </summary>
        /// <param name="instructionBlock">The instruction block the entry block belongs to.</param>
        IBasicBlock GetInitBasicBlock(IInstructionBlock instructionBlock);

        /// <summary>
        /// Returns the exit block of the block if it exists, or null.
        /// </summary>
        /// <param name="instructionBlock">The instruction block the exit block belongs to.</param>
        IBasicBlock GetFinishBasicBlock(IInstructionBlock instructionBlock);

        /// <summary>
        /// Returns the jump correction basic block of a jump instruction if it exists, or null.
        /// </summary>
        /// <param name="jumpInstruction">The jump macro instruction the jump correction block belongs to.</param>
        IBasicBlock GetJumpCorrectionBasicBlock(IMacroInstruction jumpInstruction);

        /// <summary>
        /// Registers an entry block of a block.
        /// </summary>
        /// <param name="instructionBlock">The instruction block the entry block belongs to.</param>
        /// <param name="basicBlock">The basic block containing the instruction sets of a given block.</param>
        void RegisterInitBasicBlock(IInstructionBlock instructionBlock, IBasicBlock basicBlock);

        /// <summary>
        /// Registers an exit block of a block.
        /// </summary>
        /// <param name="instructionBlock">The instruction block the exit block belongs to.</param>
        /// <param name="basicBlock">The basic block containing the protective code of a given block.</param>
        void RegisterFinishBasicBlock(IInstructionBlock instructionBlock, IBasicBlock basicBlock);

        /// <summary>
        /// Gets a new ID for a block.
        /// </summary>
        /// <param name="instructionBlock">The instruction block the Id should be generated for.</param>
        long GetNewBasicBlockId(IInstructionBlock instructionBlock);
    }
}
