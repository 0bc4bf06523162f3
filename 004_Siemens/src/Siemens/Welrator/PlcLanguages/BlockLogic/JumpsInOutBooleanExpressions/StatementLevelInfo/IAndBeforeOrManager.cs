namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo
{
    /// <summary>
    /// The and before or manager of the PLC languages (implemented by AndBeforeOrManager).
    /// </summary>
    public interface IAndBeforeOrManager
    {
    }
}
