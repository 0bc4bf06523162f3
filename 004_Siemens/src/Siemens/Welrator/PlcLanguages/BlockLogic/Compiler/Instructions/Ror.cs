/*
 * Rotate-right box; ShiftRotateInstruction does all code generation with the rotate-right operator
 * passed here.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // DWORD:=ROR_DW "N,IN"
    internal class Ror : ShiftRotateInstruction
    {
        internal Ror(BaseInstructionDependency dependency)
            : base(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenericRotateRightOperation, dependency)
        {
        }
    }
}
