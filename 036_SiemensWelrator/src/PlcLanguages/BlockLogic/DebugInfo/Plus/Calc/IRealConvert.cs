using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of a conversion from or to a real number (ROUND, TRUNC, CEIL, FLOOR ...).
    /// </summary>
    public interface IRealConvert
    {
        IDebugValue CalculateRlo(PlusOperator operation, TypeClass srcType, IDebugValue src, TypeClass destType, IDebugValue dest);

        /// <summary>The status word after converting the real value given.</summary>
        IDebugValue CalculateStw(IDebugValue src);
    }
}
