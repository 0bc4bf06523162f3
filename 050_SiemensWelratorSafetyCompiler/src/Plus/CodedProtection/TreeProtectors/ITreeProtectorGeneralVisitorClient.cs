using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Interface for a client of the tree wide TreeProtectorGeneralVisitor.
    /// The data type TIn will be collected by BlockProtectionVisitor prior to the walk which depends on the implementation.
    /// </summary>
    internal interface ITreeProtectorGeneralVisitorClient<TIn>
    {
        /// <summary>
        /// Executes the implemented protection for a macro instruction.
        /// </summary>
        /// <param name="data">The data collected by BlockProtectionVisitor.Accept.</param>
        /// <param name="macro">The macro to be protected.</param>
        void Accept(TIn data, IMacroInstruction macro);

        /// <summary>
        /// Executes the preparations for a generic instruction to protect it in a later phase.
        /// </summary>
        /// <param name="data">The data collected by BlockProtectionVisitor.Accept.</param>
        /// <param name="generic">The generic to be prepared.</param>
        bool Accept(TIn data, IGenericInstruction generic);

        /// <summary>
        /// Executes the implemented protection for a generic instruction.
        /// The state of the protector holds the accepted generic to be protected.
        /// </summary>
        /// <param name="data">The data collected by BlockProtectionVisitor.Accept.</param>
        /// <param name="generic">The generic to be protected.</param>
        void Finish(TIn data, IGenericInstruction generic);

        /// <summary>
        /// The data collection function.
        /// </summary>
        /// <param name="block">The block containing a client implementation. Thus data can be collected.</param>
        /// <param name="data">The data to be collected.</param>
        bool Accept(IInstructionBlock block, out TIn data);
    }
}
