using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// Converts a <see cref="IInstructionParameter"/> to a string value.
    /// </summary>
    internal interface IMacroConvert
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="macroInstruction">The macro instruction.</param>
        /// <returns>The value of a given <see cref="IInstructionParameter"/>.</returns>
        String GetValue(IInstructionParameter parameter, IMacroInstruction macroInstruction);

        /// <summary>Gets the combined value.</summary>
        /// <param name="parameter">The first paramter.</param>
        /// <param name="parameter2">The second paramter.</param>
        /// <returns>The combined value.</returns>
        string GetCombinedValue(IInstructionParameter parameter, IInstructionParameter parameter2);

        /// <summary>
        /// Gets the macro parameter name.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The macro parameter name.</returns>
        string GetMacroParameterNameForCode(IInstructionParameter parameter);
    }
}
