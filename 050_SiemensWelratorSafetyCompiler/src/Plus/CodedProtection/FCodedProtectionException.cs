using Siemens.Welrator.Safety.Compiler.Common;

using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection
{
    /// <summary>
    /// Diese Exception wird von der Safety Codierung geworfen.
    /// </summary>
    public class FCodedProtectionException : FCompilerException
    {
        /// <summary>
        /// Wird verwendet um eine Exception zrück zu geben. Message enthält
        /// den Grund.
        /// </summary>
		/// <param name="message">Grund für die Fehlersituation</param> 
        public FCodedProtectionException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Wird verwendet um eine Exception zrück zu geben. Message enthält
        /// den Grund.
        /// </summary>
		/// <param name="message">Message</param>
        /// <param name="innerException">Innere Exception</param>
        public FCodedProtectionException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
