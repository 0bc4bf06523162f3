/*
 * Rotate-left box; ShiftRotateInstruction does all code generation with the rotate-left operator
 * passed here.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // DWORD:=ROL_DW "N,IN"
    internal class Rol : ShiftRotateInstruction
    {
        internal Rol(BaseInstructionDependency dependency)
            : base(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenericRotateLeftOperation, dependency)
        {
        }
    }
}
