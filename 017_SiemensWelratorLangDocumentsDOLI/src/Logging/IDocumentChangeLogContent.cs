using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Defines the content of a document change log record.
	/// </summary>
	public interface IDocumentChangeLogContent : IDocumentLogContent
	{
		/// <summary>
		/// Gets the type of the documents change.
		/// </summary>
		SplDocumentChanges Changes { get; }
	}
}
