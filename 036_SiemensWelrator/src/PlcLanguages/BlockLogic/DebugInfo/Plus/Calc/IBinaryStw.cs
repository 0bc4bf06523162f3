using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the status word after an instruction of two operands (shifts and rotations: value, then count).
    /// </summary>
    public interface IBinaryStw
    {
        IDebugValue CalculateStw(TypeClass type, IDebugValue src1, IDebugValue src2);
    }
}
