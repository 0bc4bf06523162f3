using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// This exception will be thrown, if no safety licence could be provided.
    /// </summary>
    public class EngineeringMissingLicenceException : FailsafeUserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringMissingLicenceException"/> class.
        /// </summary>
        public EngineeringMissingLicenceException()
            : base("FeedbackSafetyTia", FeedbackMessage.EngineeringFailSafeNoValidLicence)
        {
        }
    }
}
