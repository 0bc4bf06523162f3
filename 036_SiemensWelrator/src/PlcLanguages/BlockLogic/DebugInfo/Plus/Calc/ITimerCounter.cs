using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug state of a timer or a counter.
    /// </summary>
    public interface ITimerCounter
    {
        IDebugValue CalculateTimerState(IDebugValue timer);

        IDebugValue CalculateCounterState(IDebugValue counter);

        /// <summary>The status word after setting a timer or counter to a value (SI, SV, SS, SA, S).</summary>
        IDebugValue CalculateStwForSetTimerCounter(IDebugValue timerCounter, IDebugValue value);
    }
}
