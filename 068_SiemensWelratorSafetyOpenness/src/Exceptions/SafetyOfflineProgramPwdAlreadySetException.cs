using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when a safety offline program password has already been set.
    /// </summary>
    public class SafetyOfflineProgramPwdAlreadySetException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.        
        /// </summary>
        public SafetyOfflineProgramPwdAlreadySetException()
            : base("FeedbackSafetyTia", FeedbackMessage.AnOfflineProgramPwdIsAlreadySet, Array.Empty<MultilingualText>())
        {
        }
    }
}
