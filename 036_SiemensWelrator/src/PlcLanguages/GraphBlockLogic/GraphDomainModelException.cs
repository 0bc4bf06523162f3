/*
 * Defines an exception for graph block logic that hands a message ID and multilingual message
 * parameters to UserException, always with the fixed first argument "FeedbackGraphBlocklogic", and
 * can be rebuilt from serialized data through the base class.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// The attribute works together with the protected serialization constructor below; removing
    /// either one stops the exception from being restored from serialized data.
    /// </summary>
    [Serializable]
    public class GraphDomainModelException : UserException
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphDomainModelException"/> class.
        /// </summary>
        public GraphDomainModelException(string messageId, params MultilingualText[] messageParameters)
            : base("FeedbackGraphBlocklogic", messageId, messageParameters)
        { }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        protected GraphDomainModelException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        { }

        #endregion
    }
}
