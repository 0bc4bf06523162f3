/*
 * Exception for an invalid certificate; the parameterless constructor uses a fixed default
 * message, and the other takes the caller's message.
 */
using System;

namespace TransferClientLib
{
    public class CertInvalidException : Exception
    {
        private static readonly string Default_Message = "Cert is invalid!";

        public CertInvalidException()
            : base(Default_Message)
        {

        }

        public CertInvalidException(string message)
            : base(message)
        {

        }

    }
}
