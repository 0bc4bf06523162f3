using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Exceptions
{
	/// <summary>
	/// Exception that marks that access of document content is currently not possible.
	/// </summary>
	public class DocumentContentAccessException : Exception
	{
		/// <summary>
		///   Creates an instance of the DocumentContentAccessException class.
		/// </summary>
		private DocumentContentAccessException()
			: base(string.Empty)
		{
		}

		/// <summary>
		///   Creates an instance of the DocumentContentAccessException class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		internal DocumentContentAccessException(string message)
			: base(message)
		{
		}

		/// <summary>
		///   Creates an instance of the DocumentContentAccessException class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">
		///   The exception that is the cause of the current exception, or a null reference (Nothing
		///   in Visual Basic) if no inner exception is specified.
		/// </param>
		internal DocumentContentAccessException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
