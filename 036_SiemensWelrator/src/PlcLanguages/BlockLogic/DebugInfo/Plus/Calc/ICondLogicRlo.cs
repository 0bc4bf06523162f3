using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status after a pre-gate whose result cannot be calculated, from the status before it and the status after it.
    /// </summary>
    public interface ICondLogicRlo
    {
        IDebugValue CalculateRlo(IDebugValue currentRlo, IDebugValue rloAfterPreGate, LogicType type);
    }
}
