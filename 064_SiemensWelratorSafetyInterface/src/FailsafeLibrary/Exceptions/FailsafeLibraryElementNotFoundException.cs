namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions
{
	using System;
	
	/// <summary>
	/// Exception for the case that a searched failsafe library element was not found.
	/// </summary>
	public class FailsafeLibraryElementNotFoundException : FailsafeLibraryException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeLibraryElementNotFoundException"/> class.
		/// </summary>
		/// <param name="message">The message of the exception.</param>
		/// <param name="innerException">An reference to the inner exception if there is one.</param>
		public FailsafeLibraryElementNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
