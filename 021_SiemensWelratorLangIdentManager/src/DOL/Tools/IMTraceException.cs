using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
	/// <summary>
	/// Exception to be thrown by IM internals for tracing purposes
	/// </summary>
	[Serializable]
	public sealed class IMTraceException : Exception
	{
		/// <summary>
		/// Default c'tor
		/// </summary>
		public IMTraceException() {}

		/// <summary>
		/// Exception containing an error message
		/// </summary>
		/// <param name="msg">the error message</param>
		public IMTraceException(string msg) : base(msg) {}
		
		/// <summary>
		/// Exception containing an error message and an inner Exception
		/// </summary>
		/// <param name="msg">the error message</param>
		/// <param name="inner">the inner exception</param>
		public IMTraceException(string msg, Exception inner) : base(msg, inner) {}

		/// <summary>
		/// Deserialization calls this c'tor to rebuild the exception from serialized data, and
		/// fails without it. Private suffices because the class is sealed, so no subclass needs to
		/// chain to it.
		/// </summary>
		private IMTraceException(SerializationInfo si, StreamingContext sc) : base(si, sc) {}
	}
}
