using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    /// <summary>
    /// Interface for methods which insert a propagation (call or block) into a given <see cref="IInstructionSection"/>.
    /// </summary>
    internal interface IInstructionSectionPopagationInserter
    {
        /// <summary>
        /// Tells if this instance wants to be placed in the given <see cref="IInstructionSection"/>.
        /// </summary>
        /// <param name="instructionSection">The potential match.</param>
        /// <returns>True if this instance want to placed in the given argument.</returns>
        bool WantsToPlaceInSection(IInstructionSection instructionSection);

        /// <summary>
        /// Places the propagation instruction(s) in the given argument.
        /// </summary>
        /// <param name="instructionSection">Where the propagation(s) uppon should be placed.</param>
        void Insert(IInstructionSection instructionSection);
    }
}
