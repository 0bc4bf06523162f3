using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of deleting characters of a string (DELETE).
    /// </summary>
    public interface IStrDelete
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, IDebugValue src, TypeClass posLenType, IDebugValue pos, IDebugValue len);
    }
}
