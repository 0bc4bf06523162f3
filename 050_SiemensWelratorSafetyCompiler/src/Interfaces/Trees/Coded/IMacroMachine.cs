using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    /// <summary>
    /// Serves the functionality to generate a block's code.
    /// </summary>
    internal interface IMacroMachine
    {
        /// <summary>
        /// Generate code for a given <see cref="IInstructionBlock"/>.<br />
        /// Coded tree is filled with dependend call context.<br />
        /// Code will be written to <see cref="IFailsafeCodeElement"/> tree.
        /// </summary>
        /// <param name="instructionBlock">The instruction block for which the code should be generated.</param>
        void GenerateBlock(IInstructionBlock instructionBlock);
    }
}
