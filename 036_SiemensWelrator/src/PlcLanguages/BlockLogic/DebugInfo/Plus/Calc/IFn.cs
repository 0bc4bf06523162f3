using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of a falling edge from an operand and its saved state.
    /// </summary>
    public interface IFn
    {
        IDebugValue CalculateFallingEdge(IDebugValue operand, IDebugValue savedState);
    }
}
