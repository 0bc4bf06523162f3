/*
 * A serializable NetException subclass for serialization errors, which forwards each constructor's
 * arguments to the matching base constructor.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception
{
    /// <summary>
    /// An Exception occurring during NW Serialization.
    /// </summary>
    [Serializable]
    class FLDNetSerializationException : NetException
    {

        public FLDNetSerializationException
            (string Message) : base(Message) { }
        public FLDNetSerializationException() { }
        /// <summary>
        /// System.Exception is written in full because inside this namespace, whose last part is
        /// Exception, the bare name Exception refers to the namespace.
        /// </summary>
        public FLDNetSerializationException(string message, System.Exception innerException) : base(message, innerException) { }

    }
}
