/*
 * Exception subtype of FCoverException that adds no state; both constructors pass the message and
 * optional inner exception to the base, so FCoverException handlers also catch it.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.Compiler
{
    public class FCoverChannelNotFoundException : FCoverException
    {
        public FCoverChannelNotFoundException(string message) : base(message)
        {
        }

        public FCoverChannelNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
