using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception is thrown when a function is not permitted for the current safety project.
    /// </summary>
    public class SaeNoPermissionToModifySafetyProgramException : FailsafeUserException
    {
        /// <summary>
        /// Method to initialize the exception.        
        /// </summary>
        public SaeNoPermissionToModifySafetyProgramException()
            : base("FeedbackSafetyTia", FeedbackMessage.FunctionNotPermittedForThisSafetyProgram, Array.Empty<MultilingualText>())
        {
        }
    }
}
