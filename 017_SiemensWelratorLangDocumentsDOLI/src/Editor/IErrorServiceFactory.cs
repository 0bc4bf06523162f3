using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
	/// <summary>
	/// Factory to create an Error Service for a document.
	/// </summary>
	public interface IErrorServiceFactory
	{
		/// <summary>
		/// Creates an error service for the given document.
		/// </summary>
		/// <param name="document">Document with or without content.</param>
		/// <returns>Error service or <c>null</c> if document does not support error messaging.</returns>
		IErrorService CreateErrorService(SplDocument document);
	}
}
