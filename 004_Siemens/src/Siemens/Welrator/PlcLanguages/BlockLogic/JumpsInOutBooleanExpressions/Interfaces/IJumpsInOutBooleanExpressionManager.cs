namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces
{
    /// <summary>
    /// The jumps in out boolean expression manager of the PLC languages (named by CompileContextHelperExtension, JumpsAllowedEvaluator, JumpsInOutBooleanExpressionManager).
    /// </summary>
    public interface IJumpsInOutBooleanExpressionManager
    {
    }
}
