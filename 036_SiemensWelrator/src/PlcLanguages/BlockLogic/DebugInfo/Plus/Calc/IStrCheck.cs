using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Checks that a debug value is a valid string of the given string type.
    /// </summary>
    public interface IStrCheck
    {
        IDebugValue Check(TypeClass stringType, IDebugValue value);
    }
}
