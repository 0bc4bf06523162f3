using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status of reading or writing a character at a position of a string.
    /// </summary>
    public interface ICharInStr
    {
        IDebugValue CalculateRlo(TypeClass stringType, TypeClass posType, IDebugValue srcString, IDebugValue pos, PlusOperator operation);
    }
}
