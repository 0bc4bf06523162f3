using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Interface that determines the behaviour of a basic block handler instance.
    /// </summary>
    internal interface IBasicBlockHandler
    {
        /// <summary>
        /// Handles a macro instruction.
        /// </summary>
        /// <param name="data">The collection of data available during the walk through the declaration of a block.</param>
        /// <param name="macro">The macro to handle.</param>
        void HandleMacro(IBlockDetectorData data, IMacroInstruction macro);

        /// <summary>
        /// Protects the entry block of a coded tree item during the walk through the declaration of the block.
        /// </summary>
        /// <param name="data">The collection of data available during the walk through the declaration of a block.</param>
        /// <param name="instructionBlock">The instruction block to be protected.</param>
        void ProtectInitialBlock(IBlockDetectorData data, IInstructionBlock instructionBlock);

        /// <summary>
        /// Protects the exit block of a coded tree item during the walk through the declaration of the block.
        /// </summary>
        /// <param name="data">The collection of data available during the walk through the declaration of a block.</param>
        /// <param name="instructionBlock">The instruction block to be protected.</param>
        void FinishBlock(IBlockDetectorData data, IInstructionBlock instructionBlock);
    }
}
