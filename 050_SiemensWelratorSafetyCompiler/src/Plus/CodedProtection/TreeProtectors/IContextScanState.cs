using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Holds the state of the context scanner.
    /// </summary>
    internal interface IContextScanState
    {
        /// <summary>
        /// Retrieves whether a given instruction block has already been progressed.
        /// </summary>
        /// <param name="blockInformation">The block to be checked for progressed tracer Ids.</param>
        bool HasBeenProgressed(IBlockInformation blockInformation);

        /// <summary>
        /// Adds a given instruction block to the list of already progressed blocks.
        /// </summary>
        /// <param name="blockInformation">The block to be added.</param>
        void AddProgressed(IBlockInformation blockInformation);

        /// <summary>
        /// Retrieves the call context that is currently being progressed.
        /// </summary>
        ICallContextEdit CurrentCallContextOfInstructionBlock { get; }

        /// <summary>
        /// The instruction block in the context that is currently being progressed.
        /// </summary>
        IInstructionBlockEdit CurrentInstructionBlock { get; }

        /// <summary>
        /// Assigns a new instruction block to the "current" field of the scanner state.
        /// </summary>
        /// <param name="instructionBlock">The instruction block to be assigned as current.</param>
        void SetCurrentInstructionBlock(IInstructionBlock instructionBlock);

        /// <summary>
        /// Unassignes the currently assigned instruction block.
        /// </summary>
        void ClearCurrentInstructionBlock();

        /// <summary>
        /// Retrieves whether the context scanner has an instruction block "current".
        /// </summary>
        bool HasCurrentInstructionBlock { get; }
    }
}
