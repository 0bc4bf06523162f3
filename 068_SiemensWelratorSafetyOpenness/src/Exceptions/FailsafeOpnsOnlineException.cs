using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// Exception thrown if an online operation is unsupported
    /// </summary>
    public class FailsafeOpnsOnlineException : FailsafeUserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeOpnsOnlineException"/> class.
        /// Creates an instance of an this exception.
        /// </summary>
        public FailsafeOpnsOnlineException()
            : base("FeedbackSafetyTia", FeedbackMessage.EngineeringFailSafeUnsupportedOperation)
        {
        }
    }
}
