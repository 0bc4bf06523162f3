using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of copying a string into another.
    /// </summary>
    public interface IStrCopy
    {
        IDebugValue CalculateRlo(TypeClass srcType, IDebugValue src, TypeClass destType, IDebugValue dest);
    }
}
