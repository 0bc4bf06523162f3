using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when the safety offline program password is wrong.
    /// </summary>
    public class WrongSafetyOfflineProgramPwdException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.        
        /// </summary>
        public WrongSafetyOfflineProgramPwdException()
            : base("FeedbackSafetyTia", FeedbackMessage.WrongOfflineProgramPwd, Array.Empty<MultilingualText>())
        {
        }
    }
}
