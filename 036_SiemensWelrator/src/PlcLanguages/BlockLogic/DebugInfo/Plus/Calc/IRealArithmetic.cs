using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Checks that a debug value is a valid real number, as the given options ask.
    /// </summary>
    public interface IRealArithmetic
    {
        IDebugValue CheckRealValue(TypeClass type, IDebugValue value, RealCheckOptions options);

        /// <summary>The status word after a real math instruction that gave the value.</summary>
        IDebugValue CalculateStw(IDebugValue value);
    }
}
