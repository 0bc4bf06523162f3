using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Compiler
{
    /// <summary>
    /// Macro Definitions containing BSignature, Index - Macros and Propagation.
    /// </summary>
    internal interface IPropagationMacros
    {
        /// <summary>
        /// Returns every propagation definition matching the macro; the result may be empty.
        /// </summary>
        System.Collections.Generic.IEnumerable<IPropagationMacro> GetPropagationMacrosFor(IMacroInstruction macro);
    }
}
