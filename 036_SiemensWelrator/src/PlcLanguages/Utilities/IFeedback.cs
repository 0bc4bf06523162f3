using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The feedback of the PLC languages (named by Feedback, FeedbackBuilder, ILanguageControl.2).
    /// </summary>
    public interface IFeedback
    {
        /// <summary>Logs the feedback in the context.</summary>
        IMessageCell Log(IFeedbackContext feedbackContext);

        /// <summary>Logs the feedback in the working context's feedback context.</summary>
        IMessageCell Log(IWorkingContext workingContext);
    }
}
