/*
 * Declares only the contract for status-bit loads: every method takes a Condition and returns an
 * IDebugValue, so the caller picks the method by the bit or test it loads and passes the debug
 * values that method reads; OS, OV, BR, GE and LE each read one source.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the RLO of a status-bit load (OS, OV, BR, and the condition-code tests) under a condition.
    /// </summary>
    public interface ILdStw
    {
        IDebugValue CalculateRloOS(Condition condition, IDebugValue src);

        IDebugValue CalculateRloOV(Condition condition, IDebugValue src);

        IDebugValue CalculateRloBR(Condition condition, IDebugValue src);

        IDebugValue CalculateRloGE(Condition condition, IDebugValue src);

        IDebugValue CalculateRloLE(Condition condition, IDebugValue src);

        /// <summary>
        /// From here on, each test reads two sources instead of one.
        /// </summary>
        IDebugValue CalculateRloGT(Condition condition, IDebugValue src1, IDebugValue src2);

        IDebugValue CalculateRloLT(Condition condition, IDebugValue src1, IDebugValue src2);

        IDebugValue CalculateRloEQ(Condition condition, IDebugValue src1, IDebugValue src2);

        IDebugValue CalculateRloNE(Condition condition, IDebugValue src1, IDebugValue src2);

        IDebugValue CalculateRloUO(Condition condition, IDebugValue src1, IDebugValue src2);
    }
}
