namespace Siemens.Welrator.PlcLanguages.Lang.ProjectServices
{
    /// <summary>
    /// The feedback message description of the PLC languages (named by UmacCheck).
    /// </summary>
    public class FeedbackMessageDescription
    {
    }
}
