using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of taking the left characters of a string (LEFT).
    /// </summary>
    public interface IStrLeft
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, IDebugValue src, TypeClass lenType, IDebugValue len);
    }
}
