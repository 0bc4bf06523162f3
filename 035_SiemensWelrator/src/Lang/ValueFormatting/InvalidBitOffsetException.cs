using System;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.ValueFormatting
{
	/// <summary>
	/// Signals that an invalid bit offset was used while reading from a <see cref="IBitBuffer"/>.
	/// </summary>
	[Serializable]
	[PublicUse]
	public class InvalidBitOffsetException : Exception
	{
		/// <summary>
		/// Same constructor set as EndOfBufferException, so both bit-buffer errors can be raised
		/// and serialized the same way.
		/// </summary>
		public InvalidBitOffsetException() : base() { }

		public InvalidBitOffsetException(string message)
			: base(message)
		{
		}

		public InvalidBitOffsetException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed for deserialization of the Serializable exception.
		/// </summary>
		protected InvalidBitOffsetException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
