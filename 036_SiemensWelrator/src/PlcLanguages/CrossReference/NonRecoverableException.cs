using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Raised as a non recoverable exception of the PLC languages (named by IECPL_XRefException).
    /// </summary>
    [Serializable]
    public class NonRecoverableException : Exception
    {
        public NonRecoverableException()
        {
        }

        public NonRecoverableException(string message) : base(message)
        {
        }

        public NonRecoverableException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
