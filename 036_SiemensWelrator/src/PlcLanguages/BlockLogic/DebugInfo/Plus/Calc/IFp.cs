using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of a rising edge from an operand and its saved state.
    /// </summary>
    public interface IFp
    {
        IDebugValue CalculateRisingEdge(IDebugValue operand, IDebugValue savedState);
    }
}
