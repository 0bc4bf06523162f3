/*
 * Gets the compiler intrinsic instruction that corresponds to the given compiler macro
 * information.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal interface IMacroIntrinsicBuilder
    {
        IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInformation);
    }
}
