using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the status word after an instruction of one operand (NEG, INV ...).
    /// </summary>
    public interface IUnaryStw
    {
        IDebugValue CalculateStw(TypeClass type, IDebugValue src);
    }
}
