using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// Exception thrown if encounter invalid FCPU object.
    /// </summary>
    internal class InvalidFCpuException : FailsafeUserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFCpuException" /> class.
        /// </summary>
        public InvalidFCpuException()
            : base("FeedbackSafetyTia", FeedbackMessage.EngineeringFailSafeInvalidFCPU)
        {
        }
    }
}
