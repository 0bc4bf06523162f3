namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis watch job of the PLC languages (implemented or extended by ITisClassicWatchJob).
    /// </summary>
    public interface ITisWatchJob
    {
    }
}
