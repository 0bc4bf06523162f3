/*
 * Looks up a macro description and usage selection for compiler macro information, and answers
 * which gate data types are Eno-enabled.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal interface IMacroDescriptionLookupTable
    {
        MacroDescriptionAndUsageSelection GetMacroDescription(ICompilerMacroInformation selection);

        bool IsEnoEnabled(GateDataTypeData gateType);

        System.Collections.Generic.HashSet<GateDataTypeData> GetEnoEnabledMacros();
    }
}
