namespace Siemens.TechTrace.Editor.Common
{
    using Siemens.Automation.Basics;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Custom exception class used to signal reportable conditions that cannot be resolved automatically.
    /// </summary>
    [Serializable]
    internal sealed class TechTraceException : RecoverableException
    {
        /// <summary>
        /// Additional exception data.
        /// </summary>
        public object Argument { get; private set; }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public TechTraceException()
        {
        }

        /// <summary>
        /// The exception contains an error message.
        /// </summary>
        /// <param name="message">Error message</param>
        public TechTraceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="innerException">Exception thrown earlier</param>
        public TechTraceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Exception with additional data.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="argument">Exception context.</param>
        public TechTraceException(string message, object argument) : base(message)
        {
            // Only this constructor assigns Argument; every other constructor here, including the
            // deserializing one, leaves it unset.
            this.Argument = argument;
        }

        /// <summary>
        /// Deserializes an exception.
        /// </summary>
        /// <param name="serializationInfo">Serialization information.</param>
        /// <param name="streamingContext">Streaming context.</param>
        private TechTraceException(SerializationInfo serializationInfo, StreamingContext streamingContext)
        : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Throw exception if argument is null.
        /// </summary>
        /// <param name="arg">argument</param>
        /// <param name="argName">argument name</param>
        public static void ThrowIfNull(object arg, string argName)
        {
            // Since arg is typed as object, this is a reference check, so any operator overload on
            // the caller's type is ignored, and empty strings or zero values pass.
            if (arg == null)
            {
                // For argName "project" the message is "Must not be null: project"; a null argName
                // concatenates as empty, leaving just "Must not be null: ".
                throw new TechTraceException("Must not be null: " + argName);
            }
        }
    }
}
