/*
 * Shift-left box; ShiftRotateInstruction converts the value type to its unordered form and then
 * emits the shift-left operator.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // DWORD:=SHL_DW "N,IN"
    internal class Shl : ShiftRotateInstruction
    {
        internal Shl(BaseInstructionDependency dependency)
            : base(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ShiftLeftOperation, dependency)
        {
        }
    }

}
