/*
 * Declares an exception for debug block ident cache failures, carrying no state of its own.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    [Serializable]
    class DebugBlockIdentCacheException : DebugInformationException
    {
        /// <summary>
        /// Each constructor passes its arguments unchanged to the matching
        /// DebugInformationException constructor.
        /// </summary>
        public DebugBlockIdentCacheException(string Message) : base(Message) { }
        public DebugBlockIdentCacheException() : base() { }
        public DebugBlockIdentCacheException(string message, Exception innerException) : base(message, innerException) { }
    }
}
