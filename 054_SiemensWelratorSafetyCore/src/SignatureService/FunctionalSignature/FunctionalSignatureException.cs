using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Common;
using System;


namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// base class for <see cref="T:FunctionalSignature"/> exception handling
    /// </summary>
    public class FunctionalSignatureException : FailsafeException
    {
        /// <summary>
        /// creates a new instance of <see cref="T:FunctionalSignatureException"/>
        /// </summary>
        /// <param name="message">the error text</param>
        public FunctionalSignatureException(string message)
            :base(message)
        {
        }

        /// <summary>
        /// creates a new instance of <see cref="T:FunctionalSignatureException"/>
        /// </summary>
        /// <param name="message">the error text</param>
        /// <param name="innerException">pass the inner exception</param>
        public FunctionalSignatureException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
