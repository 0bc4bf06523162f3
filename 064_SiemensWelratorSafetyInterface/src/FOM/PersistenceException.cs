/*
 * Persistence failure within FOM, which can optionally wrap the exception that caused it.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    using System;

    public class PersistenceException : FomException
    {
        public PersistenceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Public here, unlike the base class's protected overload.
        /// </summary>
        public PersistenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
