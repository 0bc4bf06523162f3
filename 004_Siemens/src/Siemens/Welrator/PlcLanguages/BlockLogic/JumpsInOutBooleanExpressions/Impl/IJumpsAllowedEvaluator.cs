namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Impl
{
    /// <summary>
    /// The jumps allowed evaluator of the PLC languages (named by JumpsAllowedEvaluator).
    /// </summary>
    public interface IJumpsAllowedEvaluator
    {
    }
}
