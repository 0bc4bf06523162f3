using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when modifications are not allowed.
    /// </summary>
    public class SafetyModificationsNotAllowedException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.
        /// </summary>
        public SafetyModificationsNotAllowedException()
            : base("FeedbackSafetyTia", FeedbackMessage.OfflineProgramPwdModificationsNotAllowed, Array.Empty<MultilingualText>())
        {
        }
    }
}
