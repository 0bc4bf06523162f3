namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The progress of a batch of the PLC languages, as its steps read it: whether the user asked to cancel.
    /// </summary>
    public interface IBatchProgress
    {
        bool IsCancelRequested { get; }
    }
}
