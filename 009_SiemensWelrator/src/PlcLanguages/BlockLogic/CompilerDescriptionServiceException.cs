namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Base class for exceptions thrown by the <see cref="CompilerDescriptionService"/>.
    /// This class can't be instantiated.
    /// </summary>
    [System.Serializable]
    internal abstract class CompilerDescriptionServiceException : System.Exception
    {
        /// <summary>
        /// Creates an exception with the specified error message.
        /// </summary>
        /// <param name="message">A message which describes the error.</param>
        internal CompilerDescriptionServiceException(string message) : base(message) { }

        /// <summary>
        /// Creates an exception with the specified error message and inner exception.
        /// </summary>
        /// <param name="message">A message which describes the error.</param>
        /// <param name="innerException">An optional inner exception.</param>
        internal CompilerDescriptionServiceException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
