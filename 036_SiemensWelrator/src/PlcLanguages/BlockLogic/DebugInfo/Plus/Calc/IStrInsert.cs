using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of inserting a string into another at a position (INSERT).
    /// </summary>
    public interface IStrInsert
    {
        IDebugValue CalculateRlo(TypeClass destType, IDebugValue dest, IDebugValue src1, IDebugValue src2, TypeClass posType, IDebugValue pos);
    }
}
