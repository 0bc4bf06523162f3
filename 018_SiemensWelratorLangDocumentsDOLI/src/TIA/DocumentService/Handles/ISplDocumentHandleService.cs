using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles
{
	/// <summary>
	/// Represent the service to convert IDs of documents to real document-objects.
	/// </summary>
	/// <example>
	/// Maps the document handle referred <see cref="SplDocumentStructureId"/> to the document handle object.
	/// <code>ISplDocumentHandleService.TryGetDocumentHandle(splDocumentHandle.ID)</code>
	/// where <c>splDocumentHandle</c> is:
	/// <code>
	/// {{
	///    HandleType = "DocumentBlock",
	///    HandlePath = {
	///       "Block"
	///    }
	/// }}
	/// </code>
	/// </example>
	public interface ISplDocumentHandleService
	{
		/// <summary>
		/// Tries to get the document handle from the given document id.
		/// </summary>
		/// <param name="documentId">Represents the unique id(handle + path) to the SPL document.</param>
		/// <returns>Returns the handle to document. Represents core-object. </returns>
		ICoreObject TryGetDocumentHandle(SplDocumentId documentId);

		/// <summary>
		/// Attempts to get a document for a handle without loading it.
		/// </summary>
		/// <param name="handle">The handle.</param>
		/// <param name="document">The document.</param>
		/// <returns><c>true</c> if a document could be obtained from the handle, otherwise <c>false</c>.</returns>
		bool TryGetDocument(ICoreObject handle, out SplDocument document);

		/// <summary>
		/// Attempts to get a document for a handle without loading it.
		/// </summary>
		/// <param name="handle">The handle.</param>
		/// <param name="document">The document.</param>
		/// <returns><c>true</c> if a document could be obtained from the handle, otherwise <c>false</c>.</returns>
		bool TryGetDocument(ITiaDocumentData handle, out SplDocument document);
	}
}
