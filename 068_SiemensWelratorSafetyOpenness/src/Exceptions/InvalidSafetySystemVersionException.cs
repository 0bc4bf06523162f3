using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when the API is used or initialized with a wrong version.
    /// </summary>
    internal class InvalidSafetySystemVersionException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception for an invalid version.
        /// </summary>
        /// <param name="message">Contains the message that describes the error.</param>
        public InvalidSafetySystemVersionException(string message)
            : base("FeedbackSafetyTia", FeedbackMessage.InvalidSafetySystemVersionForApi, new MultilingualText[] { message })
        {
        }
    }
}
