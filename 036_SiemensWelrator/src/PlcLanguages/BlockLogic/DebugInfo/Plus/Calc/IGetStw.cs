using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Reads the status word (GET_STW), whole or from its single bits; a bit not given is null.
    /// </summary>
    public interface IGetStw
    {
        IDebugValue GetStw(IDebugValue statusWord);

        IDebugValue GetStw(IDebugValue os, IDebugValue ov, IDebugValue a0, IDebugValue a1, IDebugValue br);
    }
}
