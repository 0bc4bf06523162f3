using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// An instruction of two operands whose operands can be negated before it is calculated (AN, ON, XN).
    /// </summary>
    public interface INegatableBinaryInstruction
    {
        /// <summary>Calculates the result and status of the instruction, negating the operands named in the flags first.</summary>
        void CalculateDestAndRlo(TypeClass type, IDebugValue src1, IDebugValue src2, OperandNegationFlags negation, out IDebugValue dest, out IDebugValue rlo);
    }
}
