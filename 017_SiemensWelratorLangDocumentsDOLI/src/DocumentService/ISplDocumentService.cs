using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides a specific set of document service functionality.
	/// Differences to <see cref="IDocumentService"/>:
	/// - Documents are wrapped by specific class <see cref="SplDocument"/> which combines document with <see cref="DocumentType"/>.
	/// - Consistency checks are implemented.
	/// </summary>
	public interface ISplDocumentService
	{
		/// <summary>
		/// Gets the notification service.
		/// </summary>
		ISplDocumentNotificationService Notifications { get; }

		/// <summary>
		/// Gets whether the document service is readonly and thus cannot write files to storage like creating or deleting documents or writing content.
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// Fetch all documents.
		/// </summary>
		/// <returns>All stored documents.</returns>
		IEnumerable<SplDocument> GetDocuments();

		/// <summary>
		/// Get a document for the given id.
		/// </summary>
		/// <param name="id">The document id.</param>
		/// <returns>The document.</returns>
		/// <exception cref="SplDocumentNotExistingException">Thrown if the document does not exist.</exception>
		SplDocument GetDocument(SplDocumentId id);

		/// <summary>
		/// Gets a document for the given id. Returns, whether a document was found.
		/// </summary>
		/// <param name="id">Identifies the document.</param>
		/// <param name="document">receives the document.</param>
		/// <returns>Returns true, when the document was found.</returns>
		bool TryGetDocument(SplDocumentId id, out SplDocument document);

		/// <summary>
		/// Creates a document.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="path">The path (without name) where the document should be created. Use <c>null</c> for the document type root path.</param>
		/// <returns>The newly created document.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="name"/> is <c>null</c>.</exception>
		/// <exception cref="SplDocumentNotSupportedException">If the <paramref name="path"/> contains invalid names or the full document path is too long.</exception>
		/// <exception cref="DocumentAlreadyExistsException">The document already exists.</exception>
		/// <exception cref="DocumentServiceReadOnlyException">Thrown if document service was created as a readonly service.</exception>
		SplDocument CreateDocument(string name, IReadOnlyList<string> path = null);

		/// <summary>
		/// Deletes a document.
		/// Sub-documents are deleted, too.
		/// </summary>
		/// <param name="id">Identifies the document.</param>
		/// <exception cref="SplDocumentNotExistingException">Thrown, if document does not exist.</exception>
		/// <exception cref="DocumentServiceReadOnlyException">Thrown if document service was created as a readonly service.</exception>
		void DeleteDocument(SplDocumentId id);

		/// <summary>
		/// Renames a document.
		/// While renaming subdocuments, the renaming sub-path stays the same.
		/// </summary>
		/// <param name="id">Identifies the document.</param>
		/// <param name="newName">The new name without path.</param>
		/// <param name="newPath">The new path. Use <c>null</c> for the existing path.</param>
		/// <returns>The new document.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="newPath"/> is <c>null</c>.</exception>
		/// <exception cref="SplDocumentNotExistingException">Thrown, if document with <paramref name="id"/> does not exist.</exception>
		/// <exception cref="DocumentAlreadyExistsException">Thrown, if document with new name already exists.</exception>
		/// <exception cref="DocumentServiceReadOnlyException">Thrown if document service was created as a readonly service.</exception>
		SplDocument RenameDocument(SplDocumentId id, string newName, IReadOnlyList<string> newPath);

		/// <summary>
		/// Writes the content of a document.
		/// </summary>
		/// <param name="id">Identifies the document.</param>
		/// <param name="content">The new content or <c>null</c> to clear the content.</param>
		/// <returns>The new document.</returns>
		/// <exception cref="ArgumentNullException">Thrown, if <paramref name="content"/> is <c>null</c>.</exception>
		/// <exception cref="SplDocumentNotExistingException">Thrown, if document with <paramref name="id"/> does not exist.</exception>
		/// <exception cref="SplDocumentNotSupportedException">Thrown if document type does not support content.</exception>
		/// <exception cref="DocumentServiceReadOnlyException">Thrown if document service was created as a readonly service.</exception>
		SplDocument WriteContent(SplDocumentId id, Stream content);

		/// <summary>
		/// Reads the content of a document.
		/// </summary>
		/// <param name="id">Identifies the document.</param>
		/// <returns>The content or <c>null</c> if no content is available for the document.</returns>
		/// <exception cref="SplDocumentNotExistingException">Thrown, if document with <paramref name="id"/> does not exist.</exception>
		/// <exception cref="SplDocumentNotSupportedException">Thrown if document type does not support content.</exception>
		Stream ReadContent(SplDocumentId id);

		/// <summary>
		/// Gets a stream of the content for the given document. Returns whether document exists and content stream could be opened.
		/// </summary>
		/// <param name="id">Identifies the document.</param>
		/// <param name="content">Receives the content stream or is <c>null</c> if document does not exist or has no content.</param>
		/// <returns><c>true</c> if document exists and content stream could be opened, otherwise <c>false</c>.</returns>
		bool TryReadContent(SplDocumentId id, out Stream content);

		/// <summary>
		/// Gets a unique name based the proposed name to use it as a new document name.
		/// </summary>
		/// <param name="proposedName">The proposed name.</param>
		/// <param name="path">The path (without name). Use <c>null</c> for the document type root path.</param>
		/// <returns>The unique name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="proposedName"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="proposedName"/> is an empty string or represents an invalid name.</exception>
		/// <exception cref="SplDocumentNotSupportedException">If the <paramref name="path"/> contains invalid names or the full document path is too long.</exception>
		string GetUniqueDocumentName(string proposedName, IReadOnlyList<string> path = null);
	}
}
