using System;
using System.Runtime.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Exceptions
{
    /// <summary>
    /// Exception of <see cref="SafetyCompileAddInException"/>.
    /// </summary>
    internal class SafetyCompileAddInException : UserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyCompileAddInException"/> class.
        /// </summary>
        /// <param name="serviceId">Message Service Id</param>
        /// <param name="messageId">Message Text Id</param>
        /// <param name="messageParameters">Array with message parameters</param>
        public SafetyCompileAddInException(string serviceId, string messageId, params MultilingualText[] messageParameters) : base(serviceId, messageId, messageParameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyCompileAddInException"/> class.
        /// </summary>
        /// <param name="serviceId">Message Service Id</param>
        /// <param name="messageId">Message Text Id</param>
        /// <param name="messageParameters">Array with message parameters</param>
        /// <param name="innerException">Inner exception that has to be stored as a member of this exception</param>
        public SafetyCompileAddInException(string serviceId, string messageId, MultilingualText[] messageParameters, Exception innerException) : base(serviceId, messageId, messageParameters, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyCompileAddInException"/> class.
        /// </summary>
        /// <param name="serializationInfo">
        /// The seriailization info.
        /// </param>
        /// <param name="streamingContext">
        /// The streaming context.
        /// </param>
        protected SafetyCompileAddInException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
