using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.ProjectOpenSync
{
	/// <summary>
	/// Provides addtional steps during document service startup.
	/// </summary>
	public interface IDocumentServiceStartup
	{
		/// <summary>
		/// Syncs the documents on opening.
		/// </summary>
		/// <returns>The list of documents that were removed on sync.</returns>
		/// <exception cref="DocumentContentAccessException">If not possible to get access to document content.</exception>
		IEnumerable<string> SyncDocumentsOnOpen();
	}
}
