using System;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    /// <summary>
    /// Exception for the case that online AssSysBuild data is not consistent, 
    /// i.e. not all blocks are active online which were active at compile time.
    /// </summary>
    [Serializable]
    internal sealed class InconsistentAsssbException : BlockInterfaceException
    {
        public InconsistentAsssbException(string msg)
            : base(msg)
        { }

        /// <summary>
        /// Forwards an empty message, so the base type never receives a null message.
        /// </summary>
        public InconsistentAsssbException() : base(string.Empty)
        { }

        /// <summary>
        /// Wraps the underlying failure so its details and stack trace are kept.
        /// </summary>
        public InconsistentAsssbException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
