namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions
{
	using System;
	
	/// <summary>
	/// Base class of the F-library exceptions.
	/// </summary>
	public class FailsafeLibraryException : FailsafeException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeLibraryException"/> class.
		/// </summary>
		/// <param name="message">The message of the exception.</param>
		/// <param name="innerException">An reference to the inner exception if there is one.</param>
		public FailsafeLibraryException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
