using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// Exception thrown if specified block range is invalid.
    /// </summary>
    public class InvalidBlockRangeException : FailsafeUserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidBlockRangeException"/> class.
        /// </summary>
        /// <param name="detailedMessage">The detailed message.</param>
        public InvalidBlockRangeException(string detailedMessage)
            : base("FeedbackSafetyTia", FeedbackMessage.EngineeringFailSafeAssignmentDifferentAliasTable, detailedMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidBlockRangeException"/> class.
        /// </summary>
        /// <param name="detailedMessage">The detailed message.</param>
        /// <param name="innerException">The inner exception.</param>
        public InvalidBlockRangeException(string detailedMessage, Exception innerException)
            : base("FeedbackSafetyTia", FeedbackMessage.EngineeringFailSafeAssignmentDifferentAliasTable, innerException, detailedMessage)
        {
        }
    }
}
