namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis job of the PLC languages (implemented or extended by ITisBreakJob, ITisClassicJob, ITisClassicWatchJob).
    /// </summary>
    public interface ITisJob
    {
    }
}
