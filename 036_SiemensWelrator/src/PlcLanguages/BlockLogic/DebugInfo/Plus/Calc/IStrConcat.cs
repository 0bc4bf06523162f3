using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of joining two strings (CONCAT).
    /// </summary>
    public interface IStrConcat
    {
        IDebugValue CalculateRlo(TypeClass stringType, IDebugValue dest, IDebugValue src1, IDebugValue src2);
    }
}
