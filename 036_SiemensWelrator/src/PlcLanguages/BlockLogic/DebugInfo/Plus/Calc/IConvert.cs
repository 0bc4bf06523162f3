using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug result and status of a conversion between two operand types (CONVERT).
    /// </summary>
    public interface IConvert
    {
        void CalculateDestAndRlo(TypeClass srcType, IDebugValue src, TypeClass destType, out IDebugValue dest, out IDebugValue rlo);

        /// <summary>The status word after converting the source value from the source type to the destination type (ITB, BTI ...).</summary>
        IDebugValue CalculateStw(TypeClass srcType, IDebugValue src, TypeClass destType);
    }
}
