using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when the cpu is not in the right block number mode.
    /// </summary>
    public class WrongBlockNumbersManagementModeException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.
        /// </summary>
        public WrongBlockNumbersManagementModeException()
            : base("FeedbackSafetyTia", FeedbackMessage.WrongBlockNumbersManagementMode, Array.Empty<MultilingualText>())
        {
        }
    }
}
