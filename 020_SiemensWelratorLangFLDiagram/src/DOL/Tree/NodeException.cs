using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree
{
    /// <summary>
    /// Exception class for all errors in the ast handling.
    /// </summary>
    [Serializable]
    class NodeException : Siemens.Welrator.Lang.FLDiagram.DOL.NetException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Message">the error message</param>
        public NodeException( string Message ) : base( Message ) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        public NodeException() : base() { }

        /// <summary>
        /// Passes the message and the original cause to the base class, so a lower-level failure
        /// can be reported as a node error.
        /// </summary>
        public NodeException(string message, System.Exception innerException) : base( message, innerException ) { }
    }
}
