using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of a range check (IN_RANGE): whether a value lies between a minimum and a maximum.
    /// </summary>
    public interface IIn
    {
        IDebugValue CalculateRlo(TypeClass type, IDebugValue min, IDebugValue value, IDebugValue max);
    }
}
