using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when a safety offline program password is not set.
    /// </summary>
    public class SafetyOfflineProgramPwdNotSetException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.        
        /// </summary>
        public SafetyOfflineProgramPwdNotSetException()
            : base("FeedbackSafetyTia", FeedbackMessage.NoOfflineProgramPwdIsSet, Array.Empty<MultilingualText>())
        {
        }
    }
}
