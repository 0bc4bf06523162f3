using Siemens.Welrator.Safety.Interface.Trees.Coded;
using CompilerInterfaces = Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Describes the propagtion of an instance B-Signature-containing value.
    /// </summary>
    internal interface IPropagationInfo
    {
        /// <summary>
        /// The propagation source macro instruction.
        /// </summary>
        IMacroInstruction MacroInstruction { get; }

        /// <summary>
        /// The propagation macro.
        /// </summary>
        CompilerInterfaces.IPropagationMacro PropagationMacro { get; }
    }
}
