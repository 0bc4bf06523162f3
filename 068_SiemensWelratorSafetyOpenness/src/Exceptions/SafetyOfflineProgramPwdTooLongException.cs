using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when the safety offline program password is too long.
    /// </summary>
    public class SafetyOfflineProgramPwdTooLongException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.        
        /// </summary>
        public SafetyOfflineProgramPwdTooLongException()
            : base("FeedbackSafetyTia", FeedbackMessage.OfflineProgramPwdIsTooLong, Array.Empty<MultilingualText>())
        {
        }
    }
}
