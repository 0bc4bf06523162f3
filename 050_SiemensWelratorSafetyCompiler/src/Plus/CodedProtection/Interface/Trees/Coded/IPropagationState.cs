using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using CompilerInterfaces = Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Provides access to the different combinations of transfer (respectively propagation) instructions.
    /// </summary>
    internal interface IPropagationState
    {
        /// <summary>
        /// Gets all propagations and their propagation macros that are used in this basic block.
        /// </summary>
        IEnumerable<IPropagationInfo> ContainedPropagations { get; }

        /// <summary>
        /// Adds a propagation and it's propagation macro to the list of contained propagations.
        /// </summary>
        /// <param name="macroInstruction">
        /// The macro instruction that moves an instance B-Signature associated value.
        /// </param>
        /// <param name="propagationMacro">
        /// The propagation macro that is captured by a call to 
        /// <see cref="IPropagationMacroProvider.GetPropagationMacro"/>.
        /// </param>
        void AddPropagation(IMacroInstruction macroInstruction, CompilerInterfaces.IPropagationMacro propagationMacro);

        /// <summary>
        /// Adds a simple propagation and its propagation macro to the list of contained propagations.
        /// </summary>
        /// <param name="macroInstruction">
        /// The macro instruction that moves an instance B-Signature associated value.
        /// </param>
        /// <param name="propagationMacro">
        /// The propagation macro that is captured by a call to 
        /// <see cref="IPropagationMacroProvider.GetPropagationMacro"/>.
        /// </param>
        void AddSimplePropagation(IMacroInstruction macroInstruction, CompilerInterfaces.IPropagationMacro propagationMacro);

        /// <summary>
        /// Returns whether this state contains a simple propagation of a certain plain type.
        /// </summary>
        /// <param name="dataType">The plain type to look for.</param>
        bool ContainsSimplePropagationsOfPlainType(DataType dataType);
    }
}
