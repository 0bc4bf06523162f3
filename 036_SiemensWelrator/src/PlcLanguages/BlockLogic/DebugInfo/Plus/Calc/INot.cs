using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the negated debug value of a bit.
    /// </summary>
    public interface INot
    {
        IDebugValue Calculate(IDebugValue value);
    }
}
