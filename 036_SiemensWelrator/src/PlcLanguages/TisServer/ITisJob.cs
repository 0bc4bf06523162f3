namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// The tis job of the PLC languages (implemented or extended by ITisBreakJob, ITisClassicJob, ITisClassicWatchJob).
    /// </summary>
    public interface ITisJob : System.IDisposable
    {
        JobType JobType { get; }

        JobState State { get; }

        ushort JobNumber { get; }

        ITisTrigger Trigger { get; }

        TisResult Install();

        TisResult Remove();

        TisResult Start();

        TisResult Stop();

        TisResult Read(out int valuesChanged);
    }
}
