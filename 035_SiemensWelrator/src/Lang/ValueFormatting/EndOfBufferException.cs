using System;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.ValueFormatting
{
	/// <summary>
	/// Signals that a read from or write to a <see cref="IBitBuffer"/> beyond the buffer capacity was requested.
	/// </summary>
	[Serializable]
	[PublicUse]
	public class EndOfBufferException : Exception
	{
		/// <summary>
		/// Standard exception constructor set; the serialization constructor below keeps the type
		/// usable across serialization boundaries, which the Serializable attribute requires.
		/// </summary>
		public EndOfBufferException() : base() { }

		public EndOfBufferException(string message)
			: base(message)
		{
		}

		public EndOfBufferException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed for deserialization; without it a serialized instance could not be rebuilt.
		/// </summary>
		protected EndOfBufferException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
