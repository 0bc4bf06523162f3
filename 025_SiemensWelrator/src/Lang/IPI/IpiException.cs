/*
 * A serializable exception type whose three constructors pass an optional message and inner
 * exception straight to Exception.
 */
using System;

namespace Siemens.Welrator.Lang.IPI
{
    [Serializable]
    public class IpiException : Exception
    {
        public IpiException()
        {
        }

        public IpiException(string message) : base(message)
        {
        }

        public IpiException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
