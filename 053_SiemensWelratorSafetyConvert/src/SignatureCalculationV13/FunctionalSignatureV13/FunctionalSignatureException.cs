using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    ///     The base exception thrown for all functional signature related exceptions.
    /// </summary>
    public class FunctionalSignatureException : FailsafeException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="FunctionalSignatureException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public FunctionalSignatureException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FunctionalSignatureException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        protected FunctionalSignatureException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
