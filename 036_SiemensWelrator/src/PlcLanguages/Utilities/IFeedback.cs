namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The feedback of the PLC languages (named by Feedback, FeedbackBuilder, ILanguageControl.2).
    /// </summary>
    public interface IFeedback
    {
    }
}
