namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors
{
    /// <summary>
    /// The critical labels collector of the PLC languages (implemented by CriticalLabelsCollector).
    /// </summary>
    public interface ICriticalLabelsCollector
    {
    }
}
