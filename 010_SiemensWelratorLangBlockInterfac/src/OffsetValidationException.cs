using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.BlockInterface
{
	/// <summary>
	/// Error while validating a manually modified bit offset.
	/// </summary>
	[Serializable]
	internal sealed class OffsetValidationException : BlockInterfaceException
	{

		/// <summary>
		/// Raised for an invalid manually modified bit offset; handlers for BlockInterfaceException
		/// catch it too.
		/// </summary>
		public OffsetValidationException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Keeps the failure that made the offset invalid as the inner exception.
		/// </summary>
		public OffsetValidationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the OffsetValidationException class when serializing
		/// </summary>
		/// <param name="info">Object containing serialized data</param>
		/// <param name="context">Streaming context</param>
		private OffsetValidationException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// Initialize
		/// </summary>
		private OffsetValidationException() { }

	}
}
