namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis watch job of the PLC languages (implemented by ITisClassicWatchJob).
    /// </summary>
    public interface ITisWatchJob
    {
    }
}
