using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of a negation (NEG).
    /// </summary>
    public interface INeg
    {
        IDebugValue CalculateRlo(TypeClass type, IDebugValue src);
    }
}
