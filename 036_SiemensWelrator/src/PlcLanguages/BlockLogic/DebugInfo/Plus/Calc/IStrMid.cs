using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of taking the middle characters of a string (MID).
    /// </summary>
    public interface IStrMid
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, IDebugValue src, TypeClass posLenType, IDebugValue pos, IDebugValue len);
    }
}
