using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Interface to protect an instruction block.
    /// </summary>
    internal interface ITreeProtector
    {
        /// <summary>
        /// Configures the filter of the protector.
        /// </summary>
        TreeFilterMode FilterMode { get; }

        /// <summary>
        /// Calls the protection implementation of a tree protector.
        /// </summary>
        /// <param name="instructionBlock">The instruction block to be protected.</param>
        void Protect(IInstructionBlock instructionBlock);
    }
}
