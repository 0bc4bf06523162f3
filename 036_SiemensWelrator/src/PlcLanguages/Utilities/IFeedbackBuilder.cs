namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The feedback builder of the PLC languages (named by FeedbackBuilder, ProgramStatus).
    /// </summary>
    public interface IFeedbackBuilder
    {
    }
}
