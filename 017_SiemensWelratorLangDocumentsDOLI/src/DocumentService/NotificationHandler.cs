using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Handler for receiving document change notifications.
	/// </summary>
	/// <param name="changes">The changes.</param>
	/// <param name="scope">The scope.</param>
	public delegate void NotificationHandler(IEnumerable<ISplDocumentChange> changes, SplDocumentChangeScope scope);
}
