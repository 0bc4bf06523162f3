using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug status after a call from the status before the call, the status the called block
    /// returned and the debug values of the call's parameters.
    /// </summary>
    public interface ICall
    {
        IDebugValue CalculateRlo(IDebugValue rloBeforeCall, IDebugValue calledRlo, IDebugValue[] callParameters);
    }
}
