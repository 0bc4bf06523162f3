using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// An instruction of two operands (AND, OR, XOR, DIV, MOD ...) whose debug result and status (RLO) can be
    /// calculated from the debug values of its operands.
    /// </summary>
    public interface IBinaryInstruction
    {
        /// <summary>Calculates the result of the instruction on the operands of the given type, and its status.</summary>
        void CalculateDestAndRlo(TypeClass type, IDebugValue src1, IDebugValue src2, out IDebugValue dest, out IDebugValue rlo);
    }
}
