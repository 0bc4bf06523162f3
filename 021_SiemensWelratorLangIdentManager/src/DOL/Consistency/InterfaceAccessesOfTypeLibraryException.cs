namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    using System;
    

    /// <summary>
    /// Exception to indicate interface accesses to a type library.
    /// </summary>
    [Serializable]
    public sealed class InterfaceAccessesOfTypeLibraryException : Exception
    {
        /// <summary>
        /// Init exception with message.
        /// </summary>
        /// <param name="message">Exception message</param>
        internal InterfaceAccessesOfTypeLibraryException(string message) : base(message)
        {
        }

        /// <summary>
        /// Init exception without a message.
        /// </summary>
        internal InterfaceAccessesOfTypeLibraryException()
        {
        }

        /// <summary>
        /// Init exception with message and inner exception.
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        internal InterfaceAccessesOfTypeLibraryException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
