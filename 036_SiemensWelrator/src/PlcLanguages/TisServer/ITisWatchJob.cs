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

        /// <summary>
        /// Whether a cycle synchronous job observes every cycle (rather than marking the data of a skipped cycle corrupt).
        /// </summary>
        bool MultipleRecording { get; }

        TisResult SetMultipleRecording(bool multipleRecording);

        /// <summary>
        /// Watches the registers of the mask at the code address; the watch point receives what is recorded there.
        /// </summary>
        TisResult AppendWatchPoint(ITisCodeAddress codeAddress, RegisterMask mask, out ITisWatchPoint watchPoint);
    }
}
