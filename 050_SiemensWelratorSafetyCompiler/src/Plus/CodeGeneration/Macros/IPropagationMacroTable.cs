/*
 * For a propagation usage description, returns a read-only map from each propagation usage type to
 * its compiler macro pre-information.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal interface IPropagationMacroTable
    {
        IReadOnlyDictionary<PropagationUsageType, CompilerMacroPreInformation> GetCompilerInformationOfPropagationMacrosFor(MacroCompilerUsagePropagationDescription macroPropagationDescription);
    }
}
