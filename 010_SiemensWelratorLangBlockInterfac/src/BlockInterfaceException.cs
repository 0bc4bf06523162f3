using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface
{
	/// <summary>
	/// There are some circumstances when the capabilities of these classes are exceeded. This exception is used in those cases.
	/// </summary>
	[Serializable]
	public class BlockInterfaceException : BusinesslogicException
    {
        /// <summary>
        /// Base of the offset-validation and export/import exceptions, so a handler for this type
        /// also catches those.
        /// </summary>
        public BlockInterfaceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException so the original cause is still available.
        /// </summary>
        public BlockInterfaceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the BlockInterfaceException class when serializing
        /// </summary>
        /// <param name="info">Object containing serialized data</param>
        /// <param name="context">Streaming context</param>
        protected BlockInterfaceException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Initialize
        /// </summary>
        protected BlockInterfaceException() { }
    }

}
