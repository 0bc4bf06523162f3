using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug result and status of an absolute value (ABS).
    /// </summary>
    public interface IAbs
    {
        void CalculateDestAndRlo(TypeClass type, IDebugValue src, out IDebugValue dest, out IDebugValue rlo);
    }
}
