using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of checking that a length fits the maximum length of the destination string.
    /// </summary>
    public interface IStrCheckMaxLen
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, TypeClass lenType, IDebugValue len);
    }
}
