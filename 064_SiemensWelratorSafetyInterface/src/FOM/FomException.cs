/*
 * Base exception for FOM errors, built on FailsafeException.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    using System;

    public class FomException : FailsafeException
    {
        public FomException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Protected, so only subclasses can wrap an inner exception.
        /// </summary>
        protected FomException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
