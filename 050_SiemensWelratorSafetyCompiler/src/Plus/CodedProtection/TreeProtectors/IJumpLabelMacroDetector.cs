using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Tracer macro detector.
    /// </summary>
    internal interface IJumpLabelMacroDetector
    {
        /// <summary>
        /// Returns true if the macro is a label.
        /// </summary>
        /// <param name="macro">The one to be checked for label-ness.</param>
        bool IsLabel(IMacroInstruction macro);

        /// <summary>
        /// Returns true if the macro is jump, jmpIf or jmpIfNot.
        /// </summary>
        /// <param name="macro">The instruction.</param>
        bool IsJumpOrReturn(IMacroInstruction macro);

        /// <summary>
        /// Returns true if the macro is a label, jump, jmpIf or jmpIfNot.
        /// </summary>
        /// <param name="macro">The instruction.</param>
        bool IsJumpOrReturnOrLabel(IMacroInstruction macro);
    }
}
