namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// The tis watch job of the PLC languages (implemented or extended by ITisClassicWatchJob): it reads
    /// (monitor) or writes (modify) data addresses at a trigger event of the watched code.
    /// </summary>
    public interface ITisWatchJob
    {
        /// <summary>
        /// Reads the data address at the trigger event; the value receives what was read.
        /// </summary>
        TisResult AppendEmbeddedMonitor(ITisDataAddress dataAddress, TriggerEvent location, out ITisValue value);

        /// <summary>
        /// Writes the value to the data address at the trigger event.
        /// </summary>
        TisResult AppendEmbeddedModify(ITisDataAddress dataAddress, TriggerEvent location, ITisValue value);
    }
}
