namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces
{
    /// <summary>
    /// The level info data collector of the PLC languages (named by LevelInfoDataCollector).
    /// </summary>
    public interface ILevelInfoDataCollector
    {
    }
}
