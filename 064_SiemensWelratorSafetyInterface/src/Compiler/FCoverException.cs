/*
 * Sits between FailsafeException and FCoverChannelNotFoundException, so one catch clause can
 * handle both types; its constructors only forward their arguments to the base.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.Compiler
{
    public class FCoverException : FailsafeException
    {
        public FCoverException(string message) : base(message)
        {
        }

        public FCoverException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
