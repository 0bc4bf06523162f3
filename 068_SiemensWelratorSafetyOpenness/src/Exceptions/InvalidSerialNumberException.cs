using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when the API is initialized or used with a wrong serial number.
    /// </summary>
    public class InvalidSerialNumberException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.
        /// </summary>
        /// <param name="message">Contains the message that describes the error.</param>
        public InvalidSerialNumberException(string message)
            : base("FeedbackSafetyTia", FeedbackMessage.InvalidSerialNumberAfterConversion, new MultilingualText[] { message })
        {
        }
    }
}
