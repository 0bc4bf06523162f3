/*
 * Serializable exception type whose constructors pass an optional message and inner exception to
 * Exception.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    [Serializable()]
    public class DebugServiceException : Exception
    {
        public DebugServiceException() : base() { }
        public DebugServiceException(string reason) : base(reason) { }
        /// <summary>
        /// The wrapped exception becomes InnerException, keeping the original failure's details.
        /// </summary>
        public DebugServiceException(string reason, Exception ex) : base(reason, ex) { }

    }
}
