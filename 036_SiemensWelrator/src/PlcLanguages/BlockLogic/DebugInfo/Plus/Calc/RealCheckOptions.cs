namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// The real check options values of the PLC languages, as PartStatusCalculator name them.
    /// </summary>
    public enum RealCheckOptions
    {
        AllArgumentsAndResult,
        CheckBothArguments,
        CheckOUT1AndIN
    }
}
