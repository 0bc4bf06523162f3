using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when a function is not available with UMAC.
    /// </summary>
    public class SaeFunctionNotAvailableWithUmacException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.        
        /// </summary>
        public SaeFunctionNotAvailableWithUmacException()
            : base("FeedbackSafetyTia", FeedbackMessage.FunctionNotAvailableWithUmac, Array.Empty<MultilingualText>())
        {
        }
    }
}
