/*
 * Declares a time-subtraction instruction that adds nothing to TimeInstruction. Its only member is
 * a constructor that passes the dependency to the base, so all of its behaviour, code generation
 * included, comes from TimeInstruction.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Statements;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Helper;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class T_Sub : TimeInstruction
    {
        internal T_Sub(BaseInstructionDependency dependency) : base(dependency)
        {
        }
    }
}
