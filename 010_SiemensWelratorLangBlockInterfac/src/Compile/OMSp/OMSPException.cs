using System; 

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
	/// <summary>
	/// Marked serializable and declares no fields, so only state held by BlockInterfaceException is
	/// carried.
	/// </summary>
	[Serializable]
	internal sealed class OMSPException : BlockInterfaceException
	{
		/// <summary>
		/// Use when no underlying exception caused the failure.
		/// </summary>
		public OMSPException(string msg) : base(msg)
		{
		}

		public OMSPException() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the OMSPException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public OMSPException(string message, Exception innerException)
			: base(message, innerException)
		{ }
	}
}
