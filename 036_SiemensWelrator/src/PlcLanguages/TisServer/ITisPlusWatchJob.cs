namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The watch job of a PLUS tis device: its call stack at the trigger event and how it treats cycle time violations.
    /// </summary>
    public interface ITisPlusWatchJob : ITisWatchJob
    {
        TisForceExecution ForceExecution { get; }

        TisResult SetForceExecution(TisForceExecution forceExecution);

        ITisStackList GetCallstack(out int obNumber, out int coreNumber);
    }
}
