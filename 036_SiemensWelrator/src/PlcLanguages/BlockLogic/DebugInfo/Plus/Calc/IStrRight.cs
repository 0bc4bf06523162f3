using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of taking the right characters of a string (RIGHT).
    /// </summary>
    public interface IStrRight
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, IDebugValue src, TypeClass lenType, IDebugValue len);
    }
}
