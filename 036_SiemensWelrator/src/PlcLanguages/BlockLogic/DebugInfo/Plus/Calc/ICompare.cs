using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of a comparison of two operands.
    /// </summary>
    public interface ICompare
    {
        IDebugValue CalculateRlo(Condition condition, TypeClass type, IDebugValue in1, IDebugValue in2);
    }
}
