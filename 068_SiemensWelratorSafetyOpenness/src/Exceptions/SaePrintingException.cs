using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when an error occurs while the printout is active.
    /// </summary>
    public class SaePrintingException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.
        /// </summary>
        /// <param name="message">Contains the message that describes the faulty event.</param>
        public SaePrintingException(string message)
            : base("FeedbackSafetyTia", FeedbackMessage.PrintingError, new MultilingualText[] { message })
        {
        }
    }
}
