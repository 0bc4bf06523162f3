using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug result and status of a conversion between date and time types; the result and status given in are carried on when the conversion has nothing to add.
    /// </summary>
    public interface IConvertTime
    {
        void CalculateDestAndRlo(TypeClass srcType, IDebugValue src, TypeClass destType, ref IDebugValue dest, ref IDebugValue rlo);
    }
}
