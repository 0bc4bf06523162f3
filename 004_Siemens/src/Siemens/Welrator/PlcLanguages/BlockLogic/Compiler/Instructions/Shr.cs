/*
 * Shift-right box; passing ShiftRightIntegerOperation makes ShiftRotateInstruction keep the value
 * type as declared instead of converting it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // DWORD:=SHR_DW "N,IN"
    internal class Shr : ShiftRotateInstruction
    {
        internal Shr(BaseInstructionDependency dependency)
            : base(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ShiftRightIntegerOperation, dependency)
        {
        }
    }
}
