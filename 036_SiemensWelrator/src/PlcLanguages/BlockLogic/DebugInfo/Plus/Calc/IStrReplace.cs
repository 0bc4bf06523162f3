using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of replacing characters of a string by another string (REPLACE).
    /// </summary>
    public interface IStrReplace
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, IDebugValue src1, IDebugValue src2, TypeClass posLenType, IDebugValue pos, IDebugValue len);
    }
}
