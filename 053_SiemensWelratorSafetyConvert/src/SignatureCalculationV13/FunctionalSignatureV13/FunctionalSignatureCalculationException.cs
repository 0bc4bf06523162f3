namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    ///     The exception thrown in case of a (unhandled) functional signature calculation problem.
    /// </summary>
    public class FunctionalSignatureCalculationException : FunctionalSignatureException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="FunctionalSignatureCalculationException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public FunctionalSignatureCalculationException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FunctionalSignatureCalculationException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public FunctionalSignatureCalculationException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
