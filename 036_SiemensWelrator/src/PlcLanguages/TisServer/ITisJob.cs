namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis job of the PLC languages (implemented by ITisBreakJob, ITisClassicJob, ITisClassicWatchJob).
    /// </summary>
    public interface ITisJob
    {

    }
}
